/*
 * Queued step that makes the processing show the mask of one layer in its render result; the ID 0
 * turns the mask display off.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class ShowMaskLayerInResultOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public ShowMaskLayerInResultOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ShowMaskLayerInResult(_idLayer);
        }
    }
}
