/*
 * Queued layer step that adds an adjustment layer with the given ID, or inserts it after the layer
 * named by insertAfterId.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class AddAdjustmentLayerOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly uint? _insertAfterId;

        public AddAdjustmentLayerOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public AddAdjustmentLayerOperation(uint idLayer, uint insertAfterId)
        {
            _idLayer = idLayer;
            _insertAfterId = insertAfterId;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            if (_insertAfterId.HasValue)
            {
                operationManager.AddAdjustmentLayer(_idLayer, _insertAfterId.Value);
            }
            else
            {
                operationManager.AddAdjustmentLayer(_idLayer);
            }
        }
    }
}
