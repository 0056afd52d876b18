namespace Common.Core.Operations.Layers
{
    public class SetShowHotPixelsOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
