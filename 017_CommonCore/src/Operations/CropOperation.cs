namespace Common.Core.Operations
{
    public class CropOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
