/*
 * Queued brush step that cancels the stroke in progress on the brush controller.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class CancelBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.CancelBrush();
        }
    }
}
