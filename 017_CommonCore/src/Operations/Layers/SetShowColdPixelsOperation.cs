namespace Common.Core.Operations.Layers
{
    public class SetShowColdPixelsOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
