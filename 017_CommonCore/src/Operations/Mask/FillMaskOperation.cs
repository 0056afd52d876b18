namespace Common.Core.Operations.Mask
{
    public class FillMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
