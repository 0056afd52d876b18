namespace Common.Core.Operations.Brush
{
    public class SetMaskSettingOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
