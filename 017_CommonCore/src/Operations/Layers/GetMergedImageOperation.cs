namespace Common.Core.Operations.Layers
{
    public class GetMergedImageOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
