namespace Common.Core.Operations.Layers
{
    public class SetLayerOpacityOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
