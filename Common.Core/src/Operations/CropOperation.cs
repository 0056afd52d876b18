/*
 * Queued step that sets the crop of the processing; a null adjustment removes the crop. The caller
 * reads CropAdjustment back to build the render that follows.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public class CropOperation : ProcessingOperation
    {
        public ICropAdjustment CropAdjustment { get; }

        public CropOperation(ICropAdjustment cropAdjustment)
        {
            CropAdjustment = cropAdjustment;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetCropDescription(CropAdjustment);
        }
    }
}
