namespace Common.Core.Operations.Brush
{
    public class SetBrushSettingOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
