namespace Common.Core.Operations.Layers
{
    public class SetImageAsOriginalOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
