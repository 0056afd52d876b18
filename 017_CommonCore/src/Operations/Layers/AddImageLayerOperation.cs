namespace Common.Core.Operations.Layers
{
    public class AddImageLayerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
