namespace Common.Core.Operations.Mask
{
    public class CopyMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
