/*
 * Queued layer step that moves a filter over another filter.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// Both IDs are fixed when the step is made and passed unchanged to MoveFilter when Execute
    /// runs, so the filter order changes only once the processing reaches this step.
    /// </summary>
    public class MoveFilterOperation : ProcessingOperation
    {
        private readonly uint _idFilter;
        private readonly uint _idMovedOver;

        public MoveFilterOperation(uint idFilter, uint idMovedOver)
        {
            _idFilter = idFilter;
            _idMovedOver = idMovedOver;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.MoveFilter(_idFilter, _idMovedOver);
        }
    }
}
