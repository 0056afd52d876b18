namespace Common.Core.Operations.CloneAndStamp
{
    public class CancelCloneAndStampBrushOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
