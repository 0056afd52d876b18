/*
 * Queued step that prepares the image for erasing and passes it to the caller's callback on the
 * processing thread.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class PrepareEraseOperation : ProcessingOperation
    {
        private readonly Action<MiplImage> _prepared;

        public PrepareEraseOperation(Action<MiplImage> prepared)
        {
            _prepared = prepared;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var image = operationManager.PrepareErase();
            _prepared?.Invoke(image);
        }
    }
}
