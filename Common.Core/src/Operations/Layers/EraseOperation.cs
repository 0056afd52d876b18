/*
 * Queued step that erases (inpaints) the masked area of one layer and passes the resulting image
 * to the caller's callback on the processing thread.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class EraseOperation : ProcessingOperation
    {
        private readonly uint _operateOnLayerID;
        private readonly Action<MiplImage> _erased;

        public EraseOperation(uint operateOnLayerID, Action<MiplImage> erased)
        {
            _operateOnLayerID = operateOnLayerID;
            _erased = erased;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var image = operationManager.Erase(_operateOnLayerID);
            _erased?.Invoke(image);
        }
    }
}
