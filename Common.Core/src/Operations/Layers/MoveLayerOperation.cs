/*
 * Queued layer step that moves a layer over another layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// Works like the filter move but on layers: the moved layer and the one it goes over are fixed
    /// at construction and handed to MoveLayer when Execute runs.
    /// </summary>
    public class MoveLayerOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly uint _idMovedOver;

        public MoveLayerOperation(uint idLayer, uint idMovedOver)
        {
            _idLayer = idLayer;
            _idMovedOver = idMovedOver;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.MoveLayer(_idLayer, _idMovedOver);
        }
    }
}
