/*
 * Applies layer-stack edits through the shared layers manager and then records each committed edit
 * as one translated step in the shared history service, so every public change runs the manager
 * call first and the history step second. Preview calls and lookups go straight to the manager and
 * record nothing, so a slider can preview freely and only the final Set call adds an undo step.
 * Operations that produce pixels (erase, clone-and-stamp, merge and stamp) first write the image
 * into the cache manager and pass the returned path to the manager along with the image. Step
 * labels are built from layer names read from the manager, some before the change and some after
 * it.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Converter;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Common.Core.Services
{
    /// <summary>
    /// Holds no state of its own beyond the three injected services; everything it reports is read
    /// from the layers manager at call time.
    /// </summary>
    public class LayersService : ILayersService
    {
        //HistoryService is singleton
        private readonly HistoryService _historyService;

        //LayersManager is singleton
        private readonly ILayersManager _layersManager;

        //Cache manager is singleton
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Layer cap consulted by CanAddNewLayer: with 19 layers in the stack adding is allowed,
        /// with 20 it is not.
        /// </summary>
        private static int MaxLayersCount => 20;

        //CTOR
        public LayersService(HistoryService historyService, ILayersManager layersManager, ICacheManager cacheManager)
        {
            // The guards fail fast at construction, so no method below has to check its
            // dependencies for null.
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));
            if (layersManager == null) throw new ArgumentNullException(nameof(layersManager));
            if (cacheManager == null) throw new ArgumentNullException(nameof(cacheManager));
            _historyService = historyService;
            _layersManager = layersManager;
            _cacheManager = cacheManager;
        }

        #region Layers

        //Set Current Filters Amount
        public void SetCurrentFiltersAmount(double amount)
        {
            // Routes through SetFiltersAmount with the current layer's ID, so this call also
            // records a history step.
            SetFiltersAmount(_layersManager.CurrentLayer.ID, amount);
        }

        //Preview Update Filters Amount
        public void PreviewUpdateFiltersAmount(uint layerID, double amount)
        {
            // Preview only: this forwards to the manager and adds no history step. The matching
            // SetFiltersAmount call commits the value and records it.
            _layersManager.PreviewSetFiltersAmount(layerID, amount);
        }

        //Set Current Layer Opacity
        public void SetCurrentLayerOpacity(double opacity)
        {
            // Routes through SetLayerOpacity with the current layer's ID, so a history step is
            // recorded.
            SetLayerOpacity(_layersManager.CurrentLayer.ID, opacity);
        }

        //Preview Update Opacity
        public void PreviewUpdateOpacity(uint layerID, double opacity)
        {
            // Preview only: no history step is added here.
            _layersManager.PreviewSetOpacity(layerID, opacity);
        }

        //Set Current Layout
        public void SetCurrentLayout(uint layoutID)
        {
            _layersManager.SetCurrentLayout(layoutID);
        }

        //Set Blend Mode
        public void SetBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            // The blend mode is applied before the step is added, so the step records a state that
            // is already in effect.
            _layersManager.SetLayerBlendMode(layerID, blendMode);

            //History 
            var layerName = _layersManager.Layers.FirstOrDefault(x => x.ID == layerID).Name;
            var name = string.Format(TranslatorExtension.Translate("{0}: Blend"), layerName);
            // The blend mode's display name goes in as the step's second argument, alongside the
            // translated label.
            _historyService.AddStep(
                name,
                BlendModeEnumConverter.GetName(blendMode),
                true
            );
        }

        //Preview Blend Mode
        public void PreviewBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            // PreviewBlendMode shows a mode temporarily, and ReturnBlendModeAfterPreview is given
            // the mode to go back to. Neither of them records history.
            _layersManager.PreviewBlendMode(layerID, blendMode);
        }

        public void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode)
        {
            _layersManager.ReturnBlendModeAfterPreview(layerID, blendMode);
        }

        //Set Filters Amount
        public void SetFiltersAmount(uint layerID, double amount)
        {
            _layersManager.SetFiltersAmount(layerID, amount);

            //History //Layer 4: Filters Amount +4
            var name = string.Format(TranslatorExtension.Translate("{0}: Filters Amount + {1}"), _layersManager.CurrentLayer.Name, (int)((decimal)amount * 100));
            // The label shows the amount as a truncated percentage, not a rounded one: 0.457 gives
            // 45 and 1.0 gives 100.
            _historyService.AddStep(name, null, true);
        }

        //Set Layer Opacity
        public void SetLayerOpacity(uint layerID, double opacity)
        {
            _layersManager.SetLayerOpacity(layerID, opacity);

            //History
            // The nearest percent, as the layers panel shows it, so an opacity of 0.57 is labelled
            // 57.
            var name = string.Format(TranslatorExtension.Translate("{0}: Opacity + {1}"), _layersManager.CurrentLayer.Name, (int)Math.Round(opacity * 100));
            _historyService.AddStep(name, null, true);
        }

        //Prepare Filter's Dodge Burn
        public void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID)
        {
            _layersManager.PrepareFilterDodgeBurn(layerID, filterDodgeBurnID);
        }

        //Remove Layer
        public void RemoveLayer(uint layerID)
        {
            // The name is captured before RemoveLayer runs, so the label describes the layer as it
            // stood in the stack.
            var layerName = _layersManager.Layers.ToList().Find(x => x.ID == layerID).Name;
            _layersManager.RemoveLayer(layerID);

            //History //Layer 4: Deleted
            var name = string.Format(TranslatorExtension.Translate("{0}: Deleted"), layerName);
            _historyService.AddStep(name, null, true);
        }

        //Add Adjustment Layer
        public void AddAdjustmentLayerAfterCurrent()
        {
            _layersManager.AddAdjustmentLayerAfterCurrent();

            //History
            var name = string.Format(TranslatorExtension.Translate("{0}: Added Layer"), _layersManager.CurrentLayer.Name);
            _historyService.AddStep(name, null, true);
        }

        //Add Image Layer
        public void AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName)
        {
            // The file is added to the cache first. The path the cache returns, not fileName, is
            // what the new layer is given.
            var bgPath = _cacheManager.AddImageFileToCache(fileName);

            //Add image layer
            _layersManager.AddImageLayerAfterCurrent(image, layerName, bgPath);

            //History
            var name = string.Format(TranslatorExtension.Translate("{0}: Added Image Layer"), _layersManager.CurrentLayer.Name);
            _historyService.AddStep(name, null, true);
        }

        public void SetCurrentLayer(uint layerID)
        {
            // Changing the selected layer records no history step.
            _layersManager.SetCurrentLayer(layerID);
        }

        //Change Layer Enable / Disable
        public void ChangeLayerEnabled(uint layerID)
        {
            // The layer is fetched before the toggle, but its LayerEnabled value is read only when
            // the label is built after ChangeLayerEnabled, so the text follows the value seen at
            // that point.
            var layer = _layersManager.GetLayer(layerID);
            _layersManager.ChangeLayerEnabled(layerID);

            //History
            var name = string.Format(
                layer.LayerEnabled == LayerEnabledEnum.Enabled ?
                TranslatorExtension.Translate("{0}: Enabled") :
                TranslatorExtension.Translate("{0}: Disabled"),
                layer.Name
            );
            _historyService.AddStep(name, null, true);
        }

        public void MoveLayer(uint layerID, uint moveOverLayerID)
        {
            _layersManager.MoveLayer(layerID, moveOverLayerID);
            // The stack is read again after the move so that the position comes from the new
            // order. The position is 1-based: a layer now at index 2 is labelled Position 3.
            var layers = _layersManager.Layers.ToList();
            var layer = layers.Find(x => x.ID == layerID);

            //History
            var name = string.Format(
                TranslatorExtension.Translate("{0}: Moved to Position    {1}"),
                layer.Name,
                layers.IndexOf(layer) + 1
            );
            _historyService.AddStep(name, null, true);
        }

        public ILayer GetCurrentLayer()
        {
            return _layersManager.CurrentLayer;
        }

        public ILayout GetCurrentLayout()
        {
            return _layersManager.CurrentLayout;
        }

        #endregion

        #region Extra Filters

        /// <summary>
        /// Get Lens Correction Filter
        /// </summary>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public IFilterDTO GetLensCorrectionFilter(uint layerID)
        {
            return _layersManager.GetLensCorrectionFilter(layerID);
        }

        /// <summary>
        /// Lens Correction Extra Filters
        /// </summary>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID)
        {
            return _layersManager.GetOrCreateLensCorrectionFilter(layerID);
        }

        public bool IsCanContainLensCorrectionFilter(uint layerID)
        {
            return _layersManager.IsCanContainLensCorrectionFilter(layerID);
        }

        /// <summary>
        /// The disable and enable calls for extra filters are forwarded as they are; neither
        /// records history.
        /// </summary>
        public void SetAllFilterDisableForExtraFilter(uint layerID)
        {
            _layersManager.SetAllFilterDisableForExtraFilter(layerID);
        }

        public void SetAllFilterEnableForExtraFilter(uint layerID)
        {
            _layersManager.SetAllFilterEnableForExtraFilter(layerID);
        }

        /// <summary>
        /// Get Filter Dodge and Burn
        /// </summary>
        /// <param name="filterDodgeBurn"></param>
        /// <returns></returns>
        public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
        {
            return _layersManager.GetFilterDodgeBurn(filterDodgeBurn);
        }

        /// <summary>
        /// The hot-pixel and cold-pixel display toggles only forward a flag and add no history
        /// step.
        /// </summary>
        public void SetShowHotPixels(bool show)
        {
            _layersManager.SetShowHotPixels(show);
        }

        public void SetShowColdPixels(bool show)
        {
            _layersManager.SetShowColdPixels(show);
        }
        #endregion

        #region Erase

        /// <summary>
        /// завершения процесса затирания без изменения границ слоя
        /// </summary>
        /// <param name="eraseLayerID"></param>
        public void CompleteErase(uint eraseLayerID)
        {
            var layer = _layersManager.Layers.FirstOrDefault(x => x.ID == eraseLayerID);
            // The erased layer's current image is written to the cache, and the resulting path is
            // passed to CompleteErase together with the layer ID.
            string imagePath = _cacheManager.AddMiplImageToCache(layer.ImageSource);

            _layersManager.CompleteErase(eraseLayerID, imagePath);
            //History
            var name = TranslatorExtension.Translate("Erase: Apply");
            _historyService.AddStep(name, null, true);
        }

        /// <summary>
        /// Операция затирания исходного слоя в структуре слоев
        /// </summary>
        /// <param name="eraseLayerID"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public ILayout Erase(uint eraseLayerID, string layerName)
        {
            return _layersManager.Erase(eraseLayerID, layerName);
        }

        /// <summary>
        /// PrepareErase and Erase return layouts from the manager for the erase tool. Only
        /// CompleteErase adds a history step.
        /// </summary>
        public ILayout PrepareErase(uint layerID, string layerName)
        {
            return _layersManager.PrepareErase(layerID, layerName);
        }
        #endregion

        #region LuminosityMask
        public void SetLuminosityMask(uint layerID)
        {
            _layersManager.SetLuminosityMask(layerID);

            //History
            var name = TranslatorExtension.Translate("Luminosity Mask: Created");
            // The label is fixed and does not name the layer the mask was created on.
            _historyService.AddStep(name, null, true);
        }

        #endregion LuminosityMask

        #region CloneAndStamp

        public uint PrepareCloneAndStamp(uint operateOnLayerID)
        {
            return _layersManager.PrepareCloneAndStamp(operateOnLayerID);
        }

        public void CompleteCloneAndStamp(uint cloneAndStampLayerID, string layerName)
        {
            var processedImage = _layersManager.GetCloneAndStampResult();
            // When there is no result there is nothing to apply, so the method returns before
            // caching, completing or adding a history step.
            if (processedImage == null)
                return;
            // The image is cached first so that its path exists when the manager completes the
            // operation with both the image and the path.
            var imagePath = _cacheManager.AddMiplImageToCache(processedImage);

            _layersManager.CompleteCloneAndStamp(cloneAndStampLayerID, processedImage, layerName, imagePath);
            //History
            var name = TranslatorExtension.Translate("Clone And Stamp: Apply");
            _historyService.AddStep(name, null, true);
        }

        public void CancelCloneAndStamp(uint cloneAndStampLayerID)
        {
            // Cancelling records no history step.
            _layersManager.CancelCloneAndStamp(cloneAndStampLayerID);
        }
        #endregion CloneAndStamp

        #region Merge

        /// <summary>
        /// merge operation on the all layers in the stack
        /// </summary>
        /// <param name="onlyVisible"></param>
        public void MergeLayers(bool onlyVisible)
        {
            //get merged result
            var image = _layersManager.GetStampLayersResult();
            // The merged image is produced and cached before RemoveLayers runs, so both the image
            // and its path are ready before the source layers change.
            var bgPath = _cacheManager.AddMiplImageToCache(image);
            // RemoveLayers returns the layer ID that anchors the merged layer; onlyVisible is
            // passed straight through.
            var topMostLayerID = _layersManager.RemoveLayers(onlyVisible);

            //add new layer
            _layersManager.AddImageLayerAfterLayer(
                new AddImageLayerParameters(
                    image,
                    GetMergedLayerName(),
                    bgPath,
                    topMostLayerID,
                    ImageMappingModes.StretchBothSides,
                    true
            ));

            //History
            var name = string.Format(TranslatorExtension.Translate("{0}: Added Merged Layer "), _layersManager.CurrentLayer.Name);
            // The label reads CurrentLayer after the merged layer is added.
            _historyService.AddStep(name, null, true);
        }
        #endregion Merge

        #region Stamp

        /// <summary>
        /// Stamp operation on the all visible layers with mask seeking
        /// </summary>
        public void StampLayers()
        {
            //get merged result
            var image = _layersManager.GetStampLayersResult();
            // Unlike MergeLayers, nothing is removed here. The stamped image is cached and added
            // after the current layer, and the source layers stay in place.
            var bgPath = _cacheManager.AddMiplImageToCache(image);

            //add new layer
            _layersManager.AddImageLayerAfterLayer(
                new AddImageLayerParameters(
                    image,
                    TranslatorExtension.Translate("Stamped Layer"),
                    bgPath,
                    _layersManager.CurrentLayer.ID,
                    ImageMappingModes.StretchBothSides,
                    true
            ));

            //History
            var name = string.Format(TranslatorExtension.Translate("{0}: Added Stamped Layer"), _layersManager.CurrentLayer.Name);
            // CurrentLayer is read after the add, so the label names whichever layer is current at
            // that point.
            _historyService.AddStep(name, null, true);
        }
        #endregion Stamp

        #region LensCorrection transform

        /// <summary>
        /// Set ImageMappingMode (Transform) for layer in layer manager
        /// </summary>
        /// <param name="layerId"></param>
        /// <param name="imageMappingMode"></param>
        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode)
        {
            // The label shows the enum value's name as it is, for example StretchBothSides, while
            // the text around it is translated.
            _layersManager.SetImageMappingMode(layerId, imageMappingMode, false);

            //History
            var name = string.Format(
                TranslatorExtension.Translate("{0}: Texture Scale Mode Changed to {1}"),
                _layersManager.CurrentLayer.Name,
                imageMappingMode
            );
            _historyService.AddStep(name, null, true);
        }

        #endregion LensCorrection transform

        #region Free Transform

        public TransformPreparedImages PrepareTransform(uint layerId)
        {
            // Returns the manager's prepared images for the transform tool and records nothing.
            return _layersManager.PrepareTransform(layerId);
        }

        public void SetTransformMatrix(uint layerId, Matrix matrix)
        {
            var arg = new SetTransformMatrixParameters()
            {
                LayerID = layerId,
                Matrix = matrix
            };
            // The history step below is added only after this wait-render call returns.
            _layersManager.SetTransformMatrixWaitRender(arg);

            // The label is assembled from three separately translated words, which gives Free
            // Transform: Apply in English.
            var name = TranslatorExtension.Translate("Free") + " " + TranslatorExtension.Translate("Transform") + ": " + TranslatorExtension.Translate("Apply");
            _historyService.AddStep(name, null, true);
        }

        public Dictionary<string, object> GetFilterExpandedData(uint layerId, Filters filterType)
        {
            return _layersManager.GetFilterExpandedData(layerId, filterType);
        }

        #endregion Free Transform

        /// <summary>
        /// Picks the lowest free number: with Merged Layer 1 and Merged Layer 3 present it returns
        /// Merged Layer 2. MergeLayers calls this after RemoveLayers, so the names of layers that
        /// were just merged away count as free again.
        /// </summary>
        private string GetMergedLayerName()
        {
            int i = 1;
            var existingLayerNames = _layersManager.Layers.Select(x => x.Name).ToList();
            // The prefix is compared and returned untranslated, unlike the name given to stamped
            // layers.
            while (existingLayerNames.Contains("Merged Layer " + i.ToString()))
                ++i;
            return "Merged Layer " + i.ToString();
        }

        public void SetLayerName(uint layerId, string name)
        {
            _layersManager.SetLayerName(layerId, name);
            // The step label Rename is not translated; the new name goes in as the step's second
            // argument.
            _historyService.AddStep("Rename", name, true);
        }

        public bool CanAddNewLayer()
        {
            return _layersManager != null && _layersManager.Layers.Count < MaxLayersCount;
        }
    }
}
