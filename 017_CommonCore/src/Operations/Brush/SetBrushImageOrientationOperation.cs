namespace Common.Core.Operations.Brush
{
    public class SetBrushImageOrientationOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
