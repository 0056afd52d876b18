namespace Common.Core.Operations.Layers
{
    public class AddEffectOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
