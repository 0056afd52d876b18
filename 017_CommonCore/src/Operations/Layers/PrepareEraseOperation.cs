namespace Common.Core.Operations.Layers
{
    public class PrepareEraseOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
