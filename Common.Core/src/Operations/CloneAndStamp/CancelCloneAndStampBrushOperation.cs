/*
 * Queued clone-and-stamp step that cancels the stroke in progress.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class CancelCloneAndStampBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.CancelCloneAndStampBrush();
        }
    }
}
