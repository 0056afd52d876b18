namespace Common.Core.Operations.Layers
{
    public class SetImageMappingModeOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
