/*
 * Queued step that marks one layer as needing a reblend, so the next render of that processing
 * blends it again.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class LayerNeedReblendOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public LayerNeedReblendOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetLayerNeedReblend(_idLayer);
        }
    }
}
