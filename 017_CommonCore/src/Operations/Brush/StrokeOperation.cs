namespace Common.Core.Operations.Brush
{
    public class StrokeOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
