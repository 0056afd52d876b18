/*
 * Adds UI notifications on top of the base layer operations. Each public operation calls a base
 * method, wrapping it in BeginUpdate/EndUpdate where a render is involved, and then tells the
 * UIController about the new layer, the current layer, the workspace or the filter group. The
 * constructor registers ImageProcessorUpdateCallback with the processing manager. From then on,
 * image-processor updates pass through that callback: it records the new load state in
 * ImageStorage and raises it as a UI event. Load state is read and written only inside the
 * callback.
 */
using System;
using System.Linq;
using static Common.Core.Containers.AppStorages;
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Core.Managers.Layers
{
    public class LuminarLayersManager : LayersManager
    {
        /// <summary>
        /// Used after the base operations finish to raise layer-added, filter and load-state
        /// events.
        /// </summary>
        private UIController _uiController;

        public LuminarLayersManager(IProcessingManager processingManager, ICacheManager cacheManager, IImageStorage imageStorage, UIController uiController, INumberGeneratorService numberGenerator) : base(processingManager, cacheManager, imageStorage, uiController, numberGenerator)
        {
            _uiController = uiController;
            // Registered in the constructor, so the callback is active for the whole life of the
            // manager.
            ProcessingManager.SetImageProcessorUpdateCallback(ImageProcessorUpdateCallback);
        }

        public override ILayer LoadImageWaitRender(MiplImage image, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument)
        {
            // Pairs with EndUpdateWaitRender so that everything LoadImage does is grouped inside
            // one update bracket.
            BeginUpdate();
            var layer = LoadImage(image, cacheNameImageFile, layerName, middleImage);
            EndUpdateWaitRender();
            return layer;
        }

        public ILayer LoadImage(MiplImage image, string cacheNameImageFile, string layerName, MiplImageData middleImage)
        {
            // The steps run in a fixed order: add the base image layer, replace the original only
            // when middleImage is given, make the layer current, attach its initial filters, then
            // select the default workspace for it.
            var layer = AddInitialImageLayer(image, cacheNameImageFile, layerName, false);
            if (middleImage != null)
            {
                ChangeOriginal(middleImage);
            }

            SetCurrentLayerBase(layer.ID);
            AddInitialFilters(layer);
            
            SetWorkspaceBase(layer.ID, WorkspacesList.GetDefaultWorkspaceId());

            return layer;
        }

        public override ILayer AddAdjustmentLayerAfterCurrent()
        {
            return AddAdjustmentLayerAfterLayer(CurrentLayer.ID);
        }

        public override ILayer AddAdjustmentLayerAfterLayer(uint afterLayerID, uint? id = null)
        {
            // The base call creates the layer. The override then announces it, makes it current,
            // selects the "empty" workspace and publishes its filter group, in that order.
            var layer = AddAdjustmentLayerAfterLayerBase(afterLayerID, id);

            _uiController.RaiseLayerAdded(layer, afterLayerID);
            SetCurrentLayer(layer.ID);
            SetWorkspaceBase(layer.ID, "empty");
            _uiController.RaiseFiltersGroupChanged(layer.ID, layer.FiltersGroup);
            return layer;
        }

        public override ILayer AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName)
        {
            return AddImageLayerAfterLayer(new AddImageLayerParameters(image, layerName, fileName, CurrentLayer.ID));
        }

        public override ILayer AddImageLayerAfterLayer(AddImageLayerParameters parameters)
        {
            
            // A null image returns null without adding a layer or raising any event, so callers
            // must check the result.
            if (parameters.MiplImage is null)
            {
                return null;
            }
            
            var layer = AddImageLayerWithInitialFilterBase(parameters);

            _uiController.RaiseLayerAdded(layer, parameters.LayerAfterId);
            SetCurrentLayer(layer.ID);
            SetWorkspaceBase(layer.ID, "empty");
            _uiController.RaiseFiltersGroupChanged(layer.ID, layer.FiltersGroup);
            return layer;
        }
        
        public override void UpdateFilterGroup(uint layerID, IFiltersGroupDTO presetData)
        {
            // A null preset leaves the layer untouched and raises nothing.
            if (presetData == null)
            {
                return;
            }
            BeginUpdate();
            // The filter group is published only when ForceSetPresetBase returns one.
            var layer = ForceSetPresetBase(layerID, presetData);
            EndUpdate();
            if (layer != null)
            {
                _uiController.RaiseFiltersGroupChanged(layerID, layer);
            }
        }

        public override void ResetAllFilters(uint layerID)
        {
            // The layer is looked up before the reset. After the update closes, the preset flag is
            // refreshed, every dodge-and-burn and sun-rays filter refreshes its brush state, and
            // the reset group is published.
            var layer = GetLayer(layerID);
            BeginUpdate();
            ResetAllFiltersBase(layerID);
            EndUpdate();
            SetIsPresetChangedAfterChangedFilters(layer);
            GetFiltersListDodgeBurnBase(layer).ForEach(UpdateBrushState);
            GetFiltersListSunLightRaysBase(layer).ForEach(UpdateBrushState);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        private void ImageProcessorUpdateCallback()
        {
            // An Error state throws to whoever invoked the callback, before storage or the UI are
            // updated.
            var state = (ImageLoadState)GetCurrentLoadState();

            if (state.Equals(ImageLoadState.Error))
            {
                throw new InvalidOperationException("Image load stage failed");
            }

            // While the stored state is not yet a valid initial state, the new state receives the
            // base layer's image info. Filters destroyed by the state change are reset inside an
            // update and then reported one by one for the base layer.
            if (!ImageStorage.ImageState.ImageLoadState.IsValidInitialState)
            {
                var baseLayer = Layers.FirstOrDefault(l => l.IsBaseLayer);
                state.ImageInfo = ImageStorage.GetImageInfo(baseLayer);
                
                BeginUpdate();
                var destroyedFilters = ResetFiltersOnImageLoadStateChanged();
                EndUpdateRenderOriginal(false);
                
                for (int i = 0; i < destroyedFilters.Count; i++)
                {
                    _uiController.RaiseFilterUpdated(baseLayer.ID, destroyedFilters[i]);
                }
            }
            else
            {
                // Once a valid initial state is stored, the only remaining step is to add a
                // fit-to-screen zoom render.
                AddRenderFitToScreenZoom();
            }
            // Storage is overwritten only after the branch, so the check above always sees the
            // previous state.
            ImageStorage.ImageState.ImageLoadState = state;

            _uiController.RaiseImageLoadStateChanged(state);

        }
    }
}
