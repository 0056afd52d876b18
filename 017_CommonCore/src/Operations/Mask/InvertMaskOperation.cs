namespace Common.Core.Operations.Mask
{
    public class InvertMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
