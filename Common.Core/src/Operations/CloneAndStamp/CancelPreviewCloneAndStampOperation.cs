/*
 * Queued clone-and-stamp step that removes the preview shown at a point.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class CancelPreviewCloneAndStampOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.CancelPreviewCloneAndStamp();
        }
    }
}
