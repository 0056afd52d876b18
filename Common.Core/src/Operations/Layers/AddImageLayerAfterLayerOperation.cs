/*
 * Queued layer step that adds an image layer after another layer, with the mapping mode, crop
 * inversion and rotation flags carried by AddImageLayerParameters. The caller sets the layer ID
 * before queuing.
 */
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class AddImageLayerAfterLayerOperation : ProcessingOperation
    {
        private readonly AddImageLayerParameters _parameters;

        public AddImageLayerAfterLayerOperation(AddImageLayerParameters parameters)
        {
            _parameters = parameters;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var layerParameters = new AddLayerParameters
            {
                LayerAfterId = _parameters.LayerAfterId,
                ImageMappingMode = _parameters.ImageMappingMode,
                DoInvertCrop = _parameters.DoInvertCrop,
                IgnoreRotation = _parameters.IgnoreRotation
            };
            operationManager.AddImageLayer(_parameters.MiplImage, _parameters.Id.Value, layerParameters);
        }
    }
}
