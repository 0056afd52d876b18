/*
 * Queued layer step that sets how an image layer is placed over the original image, and whether it
 * ignores the rotation.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetImageMappingModeOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly ImageMappingModes _imageMappingMode;
        private readonly bool _ignoreRotation;

        public SetImageMappingModeOperation(uint idLayer, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            _idLayer = idLayer;
            _imageMappingMode = imageMappingMode;
            _ignoreRotation = ignoreRotation;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetImageMappingMode(_idLayer, _imageMappingMode, _ignoreRotation);
        }
    }
}
