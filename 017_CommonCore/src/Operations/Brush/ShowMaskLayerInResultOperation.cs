namespace Common.Core.Operations.Brush
{
    public class ShowMaskLayerInResultOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
