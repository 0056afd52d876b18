namespace Common.Core.Operations.Layers
{
    public class AddFilterLayerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
