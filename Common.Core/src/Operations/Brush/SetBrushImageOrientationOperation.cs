/*
 * Queued brush step that tells the processing the image orientation used to show the brush on the
 * canvas.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Brush
{
    public class SetBrushImageOrientationOperation : ProcessingOperation
    {
        private readonly ImageOrientationEnum _imageOrientation;

        public SetBrushImageOrientationOperation(ImageOrientationEnum imageOrientation)
        {
            _imageOrientation = imageOrientation;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetBrushImageOrientation(_imageOrientation);
        }
    }
}
