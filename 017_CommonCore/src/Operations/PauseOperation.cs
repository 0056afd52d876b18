namespace Common.Core.Operations
{
    public class PauseOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
