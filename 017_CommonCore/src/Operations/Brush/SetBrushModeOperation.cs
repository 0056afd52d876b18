namespace Common.Core.Operations.Brush
{
    public class SetBrushModeOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
