namespace Common.Core.Operations.Layers
{
    public class SetEffectContextOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
