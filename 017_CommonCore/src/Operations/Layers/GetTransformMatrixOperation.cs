namespace Common.Core.Operations.Layers
{
    public class GetTransformMatrixOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
