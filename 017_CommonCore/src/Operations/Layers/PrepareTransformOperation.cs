namespace Common.Core.Operations.Layers
{
    public class PrepareTransformOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
