namespace Common.Core.Operations
{
    public abstract class ProcessingOperation : Operation<Common.Core.Interfaces.IProcessingExtended>
    {
        public override void Execute(Common.Core.Interfaces.IProcessingExtended m) { }
    }
}
