/*
 * Queued step that tells the processing the canvas size has changed, passing the size from before
 * the change.
 */
using System.Drawing;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public class ChangeCanvasSizeOperation : ProcessingOperation
    {
        private readonly Size _oldCanvasSize;

        public ChangeCanvasSizeOperation(Size oldCanvasSize)
        {
            _oldCanvasSize = oldCanvasSize;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ChangeCanvasSize(_oldCanvasSize);
        }
    }
}
