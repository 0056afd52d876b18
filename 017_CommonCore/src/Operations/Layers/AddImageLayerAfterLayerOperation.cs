namespace Common.Core.Operations.Layers
{
    public class AddImageLayerAfterLayerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
