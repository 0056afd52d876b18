/*
 * Queued mask step that copies the mask of one layer inside the processing, for a later
 * PasteMaskOperation.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class CopyMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public CopyMaskOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.CopyMask(_idLayer);
        }
    }
}
