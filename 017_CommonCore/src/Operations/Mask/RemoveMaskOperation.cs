namespace Common.Core.Operations.Mask
{
    public class RemoveMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
