/*
 * Queued step that prepares the image for clone and stamp from a region of the cropped image at a
 * given result size, and passes it to the caller's callback on the processing thread.
 */
using System;
using System.Drawing;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    public class PrepareCloneAndStampOperation : ProcessingOperation
    {
        private readonly Rectangle _processingROI;
        private readonly Size _imageResultSize;
        private readonly Action<MiplImage> _prepared;

        public PrepareCloneAndStampOperation(Rectangle processingROI, Size imageResultSize, Action<MiplImage> prepared)
        {
            _processingROI = processingROI;
            _imageResultSize = imageResultSize;
            _prepared = prepared;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            // The region is in the coordinates of the cropped image, so the crop is applied.
            var image = operationManager.PrepareCloneAndStamp(_processingROI, _imageResultSize, true);
            _prepared?.Invoke(image);
        }
    }
}
