namespace Common.Core.Operations.Brush
{
    public class FinishBrushOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
