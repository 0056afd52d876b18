namespace Common.Core.Operations.Brush
{
    public class ApplyLinearGradientOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
