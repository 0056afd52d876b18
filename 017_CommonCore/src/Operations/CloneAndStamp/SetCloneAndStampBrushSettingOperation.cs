namespace Common.Core.Operations.CloneAndStamp
{
    public class SetCloneAndStampBrushSettingOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
