/*
 * Queued layer step that adds an image layer with the given ID.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class AddImageLayerOperation : ProcessingOperation
    {
        private readonly MiplImage _image;
        private readonly uint _idLayer;

        public AddImageLayerOperation(MiplImage image, uint idLayer)
        {
            _image = image;
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.AddImageLayer(_image, _idLayer);
        }
    }
}
