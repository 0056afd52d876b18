namespace Common.Core.Operations.Layers
{
    public class RemoveAllAboveLayerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
