/*
 * Queued brush step that resets the brush and frees the processing's brush controller.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class ResetBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ResetBrush();
        }
    }
}
