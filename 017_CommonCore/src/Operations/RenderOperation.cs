namespace Common.Core.Operations
{
    public class RenderOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
