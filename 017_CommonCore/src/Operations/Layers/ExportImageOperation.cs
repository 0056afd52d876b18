namespace Common.Core.Operations.Layers
{
    public class ExportImageOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
