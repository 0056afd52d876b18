namespace Common.Core.Operations.Brush
{
    public class ForceDensityFeatherApplyingOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
