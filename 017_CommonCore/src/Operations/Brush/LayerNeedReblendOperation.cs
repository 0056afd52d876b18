namespace Common.Core.Operations.Brush
{
    public class LayerNeedReblendOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
