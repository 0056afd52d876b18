namespace Common.Core.Operations.Layers
{
    public class CreateMaskWithSizeOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
