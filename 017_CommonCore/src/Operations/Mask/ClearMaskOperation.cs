namespace Common.Core.Operations.Mask
{
    public class ClearMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
