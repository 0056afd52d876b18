namespace Common.Core.Operations.Brush
{
    public class CancelBrushOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
