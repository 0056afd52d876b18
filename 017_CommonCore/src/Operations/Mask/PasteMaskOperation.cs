namespace Common.Core.Operations.Mask
{
    public class PasteMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
