/*
 * Queued brush step that starts a stroke on the brush controller.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class StartBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.StartBrush();
        }
    }
}
