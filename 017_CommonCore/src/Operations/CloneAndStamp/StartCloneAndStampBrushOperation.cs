namespace Common.Core.Operations.CloneAndStamp
{
    public class StartCloneAndStampBrushOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
