/*
 * Queued clone-and-stamp step that starts a stroke on the clone-and-stamp controller.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class StartCloneAndStampBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.StartCloneAndStampBrush();
        }
    }
}
