namespace Common.Core.Operations.Layers
{
    public class MoveFilterOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
