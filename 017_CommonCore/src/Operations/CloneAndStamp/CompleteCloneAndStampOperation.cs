namespace Common.Core.Operations.CloneAndStamp
{
    public class CompleteCloneAndStampOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
