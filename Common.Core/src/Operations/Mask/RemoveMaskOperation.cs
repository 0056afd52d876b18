/*
 * Queued mask step that removes the mask of one layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class RemoveMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public RemoveMaskOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.RemoveMask(_idLayer);
        }
    }
}
