namespace Common.Core.Operations
{
    public class SetMiplProcessorOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
