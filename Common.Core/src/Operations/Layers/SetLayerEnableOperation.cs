/*
 * Queued layer step that turns a layer or filter on or off.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetLayerEnableOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly bool _enabled;

        public SetLayerEnableOperation(uint idLayer, bool enabled)
        {
            _idLayer = idLayer;
            _enabled = enabled;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetLayerEnabled(_idLayer, _enabled);
        }
    }
}
