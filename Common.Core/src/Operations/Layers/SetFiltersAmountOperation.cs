/*
 * Queued layer step that sets how strongly the filters of a layer apply.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetFiltersAmountOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly double _amount;

        public SetFiltersAmountOperation(uint idLayer, double amount)
        {
            _idLayer = idLayer;
            _amount = amount;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetFiltersAmount(_idLayer, (float)_amount);
        }
    }
}
