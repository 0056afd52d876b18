namespace Common.Core.Operations.CloneAndStamp
{
    public class PrepareCloneAndStampOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
