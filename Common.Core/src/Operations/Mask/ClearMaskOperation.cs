/*
 * Queued mask step that clears the mask of one layer to black.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class ClearMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public ClearMaskOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ClearMask(_idLayer);
        }
    }
}
