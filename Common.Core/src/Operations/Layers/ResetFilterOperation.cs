/*
 * Queued layer step that resets every parameter of one filter to its default.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class ResetFilterOperation : ProcessingOperation
    {
        private readonly uint _idFilter;

        public ResetFilterOperation(uint idFilter)
        {
            _idFilter = idFilter;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ResetFilterParameters(_idFilter);
        }
    }
}
