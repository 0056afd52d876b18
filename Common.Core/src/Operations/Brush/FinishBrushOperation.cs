/*
 * Queued brush step that finishes the stroke in progress, then runs the caller's callback on the
 * processing thread, so the caller can follow the finished stroke with more work.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class FinishBrushOperation : ProcessingOperation
    {
        private readonly Action _brushFinished;

        public FinishBrushOperation(Action brushFinished)
        {
            _brushFinished = brushFinished;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.FinishBrush();
            _brushFinished?.Invoke();
        }
    }
}
