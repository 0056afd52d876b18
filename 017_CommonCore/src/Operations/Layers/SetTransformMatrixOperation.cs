namespace Common.Core.Operations.Layers
{
    public class SetTransformMatrixOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
