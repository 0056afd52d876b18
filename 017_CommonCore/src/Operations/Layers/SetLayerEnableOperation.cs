namespace Common.Core.Operations.Layers
{
    public class SetLayerEnableOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
