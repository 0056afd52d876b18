/*
 * Queued layer step that removes one filter.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// The filter ID is fixed at construction, and the filter is taken out only when Execute runs
    /// and calls RemoveFilter on the processing.
    /// </summary>
    public class RemoveFilterOperation : ProcessingOperation
    {
        private readonly uint _idFilter;

        public RemoveFilterOperation(uint idFilter)
        {
            _idFilter = idFilter;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.RemoveFilter(_idFilter);
        }
    }
}
