namespace Common.Core.Operations.CloneAndStamp
{
    public class PreviewCloneAndStampOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
