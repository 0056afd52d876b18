namespace Common.Core.Operations.Layers
{
    public class RemoveFilterOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
