namespace Common.Core.Operations.Layers
{
    public class RemoveLayerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
