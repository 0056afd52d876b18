namespace Common.Core.Operations.CloneAndStamp
{
    public class FinishCloneAndStampBrushOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
