namespace Common.Core.Operations.Brush
{
    public class ResetBrushOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
