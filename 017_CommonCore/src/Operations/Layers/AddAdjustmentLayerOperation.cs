namespace Common.Core.Operations.Layers
{
    public class AddAdjustmentLayerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
