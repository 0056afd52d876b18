namespace Common.Core.Operations.Brush
{
    public class ApplyRadialGradientOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
