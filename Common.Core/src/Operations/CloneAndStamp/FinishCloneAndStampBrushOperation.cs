/*
 * Queued clone-and-stamp step that finishes the stroke in progress and passes the full
 * clone-and-stamp result, as a BitmapSource, to the caller's callback on the processing thread.
 */
using System;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class FinishCloneAndStampBrushOperation : ProcessingOperation
    {
        private readonly Action<BitmapSource> _brushFinished;

        public FinishCloneAndStampBrushOperation(Action<BitmapSource> brushFinished)
        {
            _brushFinished = brushFinished;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.FinishCloneAndStampBrush();
            var result = operationManager.GetCloneAndStampFullResult();
            _brushFinished?.Invoke(result?.GetImageData()?.ToBitmapSource());
        }
    }
}
