namespace Common.Core.Operations.Brush
{
    public class StartBrushOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
