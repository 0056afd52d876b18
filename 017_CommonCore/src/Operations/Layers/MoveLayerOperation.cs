namespace Common.Core.Operations.Layers
{
    public class MoveLayerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
