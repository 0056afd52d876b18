namespace Common.Core.Operations.Layers
{
    public class SetUncompressedMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
