namespace Common.Core.Operations.Layers
{
    public class SetEffectParameterOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
