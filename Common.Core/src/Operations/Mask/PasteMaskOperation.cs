/*
 * Queued mask step that pastes the mask copied by CopyMaskOperation onto one layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class PasteMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public PasteMaskOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.PasteMask(_idLayer);
        }
    }
}
