/*
 * Queued step that computes a mask from the luminosity of the image and passes it, uncompressed,
 * to the caller's callback on the processing thread.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class GetLuminosityMaskOperation : ProcessingOperation
    {
        private readonly Action<MiplMaskImage> _received;

        public GetLuminosityMaskOperation(Action<MiplMaskImage> received)
        {
            _received = received;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var mask = operationManager.GetLuminosityMask();
            _received?.Invoke(mask);
        }
    }
}
