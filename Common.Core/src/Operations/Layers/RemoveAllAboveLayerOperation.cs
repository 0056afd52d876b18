/*
 * Queued layer step that removes every layer above the given layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class RemoveAllAboveLayerOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public RemoveAllAboveLayerOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.RemoveAllAboveLayer(_idLayer);
        }
    }
}
