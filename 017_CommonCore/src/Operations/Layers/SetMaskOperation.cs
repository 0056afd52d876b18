namespace Common.Core.Operations.Layers
{
    public class SetMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
