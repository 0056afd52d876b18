/*
 * Queued step that renders the merged (flattened, cropped) image at the given size and passes it
 * to the caller's callback on the processing thread.
 */
using System;
using System.Drawing;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class GetMergedImageOperation : ProcessingOperation
    {
        private readonly Size _size;
        private readonly Action<MiplImage> _received;

        public GetMergedImageOperation(Size size, Action<MiplImage> received)
        {
            _size = size;
            _received = received;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var image = operationManager.GetCurrentImage(_size);
            _received?.Invoke(image);
        }
    }
}
