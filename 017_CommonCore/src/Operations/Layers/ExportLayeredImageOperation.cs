namespace Common.Core.Operations.Layers
{
    public class ExportLayeredImageOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
