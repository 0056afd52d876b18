namespace Common.Core.Operations.Layers
{
    public class SetOptionalDataParameterOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
