/*
 * Carries out the layers menus' requests on the layers service of the document current at the
 * time: remove a layer, show or hide it, rename it, set its blend mode or preview one and go back,
 * set an image layer's mapping, and add an adjustment layer or an image layer read from a file.
 * Without a current document nothing happens, and nothing is added while the service says the
 * stack is full. An image file is read on a thread-pool task, and a file that cannot be read adds
 * no layer.
 */
using System.IO;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.LoadImage.Models;
using MiplWrapper;

namespace Aurora.Layers.Models
{
    public class LayerMenuCommandsModel
    {
        private static ILayersService LayersService => AuroraImageDocumentContainer.Instance.CurrentImageDocument?.LayersService;

        public void RemoveLayer(uint layerID)
        {
            LayersService?.RemoveLayer(layerID);
        }

        /// <summary>
        /// Shows a hidden layer and hides a shown one.
        /// </summary>
        public void ChangeLayerEnabled(uint layerID)
        {
            LayersService?.ChangeLayerEnabled(layerID);
        }

        public void SetLayerName(uint layerID, string name)
        {
            LayersService?.SetLayerName(layerID, name);
        }

        public void SetBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            LayersService?.SetBlendMode(layerID, blendMode);
        }

        /// <summary>
        /// Shows the layer in this mode without recording it; ReturnBlendModeAfterPreview ends the
        /// preview with the mode to keep.
        /// </summary>
        public void PreviewBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            LayersService?.PreviewBlendMode(layerID, blendMode);
        }

        public void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode)
        {
            LayersService?.ReturnBlendModeAfterPreview(layerID, blendMode);
        }

        public void SetImageMappingMode(uint layerID, ImageMappingModes mode)
        {
            LayersService?.SetImageMappingMode(layerID, mode);
        }

        public bool CanAddLayer()
        {
            return LayersService?.CanAddNewLayer() == true;
        }

        /// <summary>
        /// The new layer goes above the current one.
        /// </summary>
        public void AddAdjustmentLayer()
        {
            if (CanAddLayer())
            {
                LayersService.AddAdjustmentLayerAfterCurrent();
            }
        }

        /// <summary>
        /// Returns at once; the layer, named after the file, is added once the file is read.
        /// </summary>
        public void AddImageLayer(string pathToFile)
        {
            var layersService = LayersService;
            if (layersService == null || !layersService.CanAddNewLayer())
            {
                return;
            }

            Task.Run(() =>
            {
                var textureLoader = new TextureLoader();
                textureLoader.LoadImage(pathToFile, true, false);
                if (textureLoader.Image != null)
                {
                    layersService.AddImageLayerAfterCurrent(textureLoader.Image, Path.GetFileName(pathToFile), pathToFile);
                }
            });
        }
    }
}
