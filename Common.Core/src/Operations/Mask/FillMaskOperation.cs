/*
 * Queued mask step that fills the whole mask of one layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class FillMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public FillMaskOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.FillMask(_idLayer);
        }
    }
}
