/*
 * Queued step that sets the image orientation (flip and rotation) of the processing.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetImageOrientationOperation : ProcessingOperation
    {
        private readonly ImageOrientationEnum _imageOrientation;

        public SetImageOrientationOperation(ImageOrientationEnum imageOrientation)
        {
            _imageOrientation = imageOrientation;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetImageOrientation(_imageOrientation);
        }
    }
}
