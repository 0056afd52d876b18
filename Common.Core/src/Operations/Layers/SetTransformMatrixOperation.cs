/*
 * Queued layer step that sets the affine transform of one layer.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// Keeps the layer ID and transform passed at construction and, when the queue reaches it,
    /// hands both unchanged to the processing's SetTransformMatrix, doing nothing else.
    /// </summary>
    public class SetTransformMatrixOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly AffineTransformWrapper _affineTransform;

        public SetTransformMatrixOperation(uint idLayer, AffineTransformWrapper affineTransform)
        {
            _idLayer = idLayer;
            _affineTransform = affineTransform;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            // The fields are only read here, so the same instance can run on several processings
            // with the same result.
            operationManager.SetTransformMatrix(_idLayer, _affineTransform);
        }
    }
}
