namespace Common.Core.Operations.CloneAndStamp
{
    public class CancelPreviewCloneAndStampOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
