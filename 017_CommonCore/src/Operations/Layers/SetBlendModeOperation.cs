namespace Common.Core.Operations.Layers
{
    public class SetBlendModeOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
