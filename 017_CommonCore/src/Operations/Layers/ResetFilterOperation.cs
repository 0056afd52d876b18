namespace Common.Core.Operations.Layers
{
    public class ResetFilterOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
