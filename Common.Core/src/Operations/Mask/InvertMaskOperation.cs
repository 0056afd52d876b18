/*
 * Queued mask step that inverts the mask of one layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class InvertMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public InvertMaskOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.InvertMask(_idLayer);
        }
    }
}
