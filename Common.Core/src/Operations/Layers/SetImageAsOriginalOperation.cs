/*
 * Queued step that replaces the original image of the processing.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// The image data given at construction is held until Execute runs, so the original image is
    /// replaced only when the processing reaches this step, not when it is created.
    /// </summary>
    public class SetImageAsOriginalOperation : ProcessingOperation
    {
        private readonly MiplImageData _imageData;

        public SetImageAsOriginalOperation(MiplImageData imageData)
        {
            _imageData = imageData;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetImageAsOriginal(_imageData);
        }
    }
}
