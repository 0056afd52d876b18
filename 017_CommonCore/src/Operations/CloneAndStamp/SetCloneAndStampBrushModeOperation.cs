namespace Common.Core.Operations.CloneAndStamp
{
    public class SetCloneAndStampBrushModeOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
