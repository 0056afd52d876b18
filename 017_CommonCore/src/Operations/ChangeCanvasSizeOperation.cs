namespace Common.Core.Operations
{
    public class ChangeCanvasSizeOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
