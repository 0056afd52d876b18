namespace Common.Core.Operations.Layers
{
    public class EraseOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
