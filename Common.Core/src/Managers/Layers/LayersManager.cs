/*
 * Keeps the document's layer stack and the user interface in step. Each public operation first
 * calls a matching ...Base method from LayersManagerBase to change the model, then raises the
 * matching UIController event so the panels can redraw. Edits that touch several layers or filters
 * are wrapped in BeginUpdate and EndUpdate (or EndUpdateWaitRender) so they are batched. Erase and
 * clone-and-stamp run as sessions: a Prepare call adds temporary image layers and switches off the
 * cold and hot pixel highlights, and a Complete or Cancel call removes the temporaries and
 * restores the saved highlight states. The preset and workspace "changed" flags are set at most
 * once per layer after filter edits.
 */
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Models.Filters;
using Common.Core.Operations;
using Common.Core.Storages;
using Common.Core.Controllers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.DataModels;

using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Rectangle = System.Windows.Shapes.Rectangle;
using Matrix = System.Windows.Media.Matrix;
using Filters = Common.Infrastructure.Enums.Filters;

namespace Common.Core.Managers.Layers
{
    /// <summary>
    /// Adds UI notification on top of LayersManagerBase. The fields below hold the state of the
    /// erase and clone-and-stamp sessions and the highlight switches, and they are shared across
    /// calls.
    /// </summary>
    public class LayersManager : LayersManagerBase, ILayersManager, IHistoryLayersManager, IDisposable
    {
        /// <summary>
        /// Ids of the temporary erase layers. PrepareErase and Erase always add them in pairs,
        /// bottom first and then top. CompleteErase and CancelErase empty the list.
        /// </summary>
        private List<uint> _eraseLayersIds = new List<uint>();

        private UIController _uiController;

        /// <summary>
        /// Id of the temporary layer created by PrepareCloneAndStamp, or null when no
        /// clone-and-stamp session is open. CompleteCloneAndStamp and CancelCloneAndStamp read
        /// .Value, so one of them must follow a successful PrepareCloneAndStamp.
        /// </summary>
        private uint? _cloneAndStampLayerID = null;

        /// <summary>
        /// Current on/off state of the cold pixel highlight. SetShowColdPixels keeps it in step
        /// with the base.
        /// </summary>
        private bool _doShowColdPixels;

        private bool _doShowHotPixels;

        /// <summary>
        /// Highlight states saved when an erase or clone-and-stamp session starts, so that the
        /// session end can turn the highlights back on. Both kinds of session write to this same
        /// pair of fields.
        /// </summary>
        private bool _lastDoShowColdPixels;

        private bool _lastDoShowHotPixels;

        public LayersManager(IProcessingManager processingManager, ICacheManager cacheManager, IImageStorage imageStorage, UIController uiController, INumberGeneratorService numberGenerator)
            : base(processingManager, cacheManager, imageStorage, numberGenerator)
        {
            this._uiController = uiController;
        }


        #region LayersManager methods from interface
        /// <summary>
        /// Makes the given layer current in the base. It then recomputes the enabled state of the
        /// layers against the new current layer inside one update batch, and raises an
        /// enabled-changed event for each layer that ChangeLayersEnabled returns. Finally it
        /// reports the new layer, layout, filter and the layer's whole filter group, passing null
        /// as the changed filter.
        /// </summary>
        public void SetCurrentLayer(uint layerID)
        {
            SetCurrentLayerBase(layerID);

            this.BeginUpdate();
            // Enabled states depend on which layer is current, so they are computed only after
            // SetCurrentLayerBase has run.
            this.ChangeLayersEnabled(this.CurrentLayer).ForEach(layer => this._uiController.RaiseLayerEnabledChanged(layer));
            this.EndUpdate();

            this._uiController.RaiseCurrentLayerChanged(this.CurrentLayer);

            this._uiController.RaiseCurrentLayoutChanged(this.CurrentLayout);
            this._uiController.RaiseCurrentFilterChanged(this.CurrentFilter);

            this._uiController.RaiseFiltersGroupChanged(layerID, this.CurrentLayer.FiltersGroup, null);
        }

        public void SetCurrentLayout(uint layoutID)
        {
            // CurrentFilter is read after the base call, so both events reflect the layout that
            // was just set.
            SetCurrentLayoutBase(layoutID);

            this._uiController.RaiseCurrentLayoutChanged(this.CurrentLayout);
            this._uiController.RaiseCurrentFilterChanged(this.CurrentFilter);
        }

        /// <summary>
        /// Always returns null in this class. Because the method is virtual, a derived manager can
        /// supply the real loading.
        /// </summary>
        public virtual ILayer LoadImageWaitRender(MiplImage image, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument)
        {
            return null;
        }

        public virtual ILayer AddAdjustmentLayerAfterCurrent()
        {
            return this.AddAdjustmentLayerAfterLayer(this.CurrentLayer.ID);
        }

        /// <summary>
        /// When id is null, the new layer gets a filter group built from the first workspace
        /// through CreateFilterGroup. When id is given, no group is created here. The layer is then
        /// announced as placed after afterLayerID and made current, which raises the full set of
        /// current-layer events.
        /// </summary>
        public virtual ILayer AddAdjustmentLayerAfterLayer(uint afterLayerID, uint? id = null)
        {
            var adjustmentLayer = this.AddAdjustmentLayerAfterLayerBase(afterLayerID, id);

            if (id == null)
            {
                this.CreateFilterGroup(adjustmentLayer);
            }

            this._uiController.RaiseLayerAdded(adjustmentLayer, afterLayerID);
            this.SetCurrentLayer(adjustmentLayer.ID);

            return adjustmentLayer;
        }

        public virtual ILayer AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName)
        {
            return this.AddImageLayerAfterLayer(
                new AddImageLayerParameters(image, layerName, fileName, this.CurrentLayer.ID, false));
        }

        public virtual ILayer AddImageLayerAfterLayer(AddImageLayerParameters parameters)
        {
            // A filter group is created only when the parameters carry no Id, matching the
            // adjustment-layer rule above.
            var isFilterGoupCreate = !parameters.Id.HasValue;

            // Returns null and leaves the layer stack unchanged when no image is supplied.
            if (parameters.MiplImage == null)
            {
                return null;
            }

            var imageLayer = this.AddImageLayerAfterLayerBase(parameters, false);
            if (isFilterGoupCreate)
            {
                this.CreateFilterGroup(imageLayer);
            }

            this._uiController.RaiseLayerAdded(imageLayer, parameters.LayerAfterId);
            this.SetCurrentLayer(imageLayer.ID);

            return imageLayer;
        }

        public IEffectDTO GetDcpEffect(IFiltersGroupDTO filtersGroup, bool isRaw)
        {
            return this.GetDcpEffectBase(filtersGroup, isRaw);
        }

        /// <summary>
        /// RemoveLayerBase may return a layer to make current. When it does, SetCurrentLayer runs
        /// before the removal is announced, so the UI receives the current-layer events first and
        /// the removed event last.
        /// </summary>
        public void RemoveLayer(uint layerID)
        {
            var changedLayer = this.RemoveLayerBase(layerID);

            if (changedLayer != null)
            {
                this.SetCurrentLayer(changedLayer.ID);
            }

            this._uiController.RaiseLayerRemoved(layerID);
        }

        /// <summary>
        /// Removes every layer except the base layer, or, when onlyVisible is true, only the
        /// non-base layers whose LayerEnabled is On. Example: with base, A (On) and B (Off),
        /// onlyVisible true removes only A. The ids are copied to an array first, because
        /// RemoveLayerBase changes Layers during the loop.
        /// </summary>
        public uint RemoveLayers(bool onlyVisible)
        {
            uint[] layersIDToRemove = (onlyVisible) ? this.Layers.Where(l => l.LayerEnabled == LayerEnabledEnum.On && !l.IsBaseLayer).Select(l => l.ID).ToArray()
                : this.Layers.Where(l => !l.IsBaseLayer).Select(l => l.ID).ToArray();
            ILayer changedLayer = null;
            for (int i = 0; i < layersIDToRemove.Length; i++)
            {
                changedLayer = this.RemoveLayerBase(layersIDToRemove[i]);
                this._uiController.RaiseLayerRemoved(layersIDToRemove[i]);
            }
            // Returns the id of the layer returned by the last removal. It falls back to the
            // current layer's id when nothing was removed or the last call returned null. Unlike
            // RemoveLayer, this method does not call SetCurrentLayer.
            return changedLayer?.ID ?? this.CurrentLayer.ID;
        }

        public void RemoveFilter(uint filterID)
        {
            this.RemoveFilter(this.CurrentLayer.ID, filterID);
        }

        public void RemoveAllFilter(uint layerID)
        {
            var layer = this.GetLayer(layerID);

            this.BeginUpdate();
            // ToList copies the filters before any removal, because RemoveFilterBase changes the
            // collection being walked. All removals share one update batch.
            layer.FiltersGroup.Filters.ToList().ForEach(filter => this.RemoveFilterBase(layer, filter.ID));
            this.EndUpdate();

            this.SetIsPresetChangedAfterChangedFilters(layer);
            this.SetIsWorkspaceChangedAfterChangedFilters(layer);
            // The event carries the group after it has been emptied.
            this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, null);
        }

        /// <summary>
        /// Sets the preset and workspace flags before the events. It then raises both a per-filter
        /// removed event and a group-changed event.
        /// </summary>
        public void RemoveFilter(uint layerID, uint filterID)
        {
            var layer = this.GetLayer(layerID);

            this.BeginUpdate();
            this.RemoveFilterBase(layer, filterID);
            this.EndUpdate();

            this.SetIsPresetChangedAfterChangedFilters(layer);
            this.SetIsWorkspaceChangedAfterChangedFilters(layer);

            this._uiController.RaiseFilterRemoved(layerID, filterID);
            this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, null);
        }

        public void MoveLayer(uint layerID, uint moveOverLayerID)
        {
            // The move and the recomputation of enabled states against the current layer share one
            // batch, and each layer whose state changed is reported, as in SetCurrentLayer.
            this.BeginUpdate();
            this.MoveLayerBase(layerID, moveOverLayerID);
            this.ChangeLayersEnabled(this.CurrentLayer).ForEach(layer => this._uiController.RaiseLayerEnabledChanged(layer));
            this.EndUpdate();

            this._uiController.RaiseLayerMoved(layerID, moveOverLayerID);
        }

        public void SetLayerOpacity(uint layerID, double opacity)
        {
            this.SetLayerOpacityBase(layerID, opacity);
            // The event carries the opacity that was passed in, not a value read back from the
            // layer.
            this._uiController.RaiseLayerOpacityChanged(this.GetLayer(layerID), opacity);
        }

        /// <summary>
        /// Counts as a preset change but not as a workspace change.
        /// </summary>
        public void SetFilterOpacity(uint layerID, uint filterID, double opacity)
        {
            this.SetFilterOpacityBase(layerID, filterID, opacity);
            this._uiController.RaiseFilterChanged(this.GetLayer(layerID), this.GetFilter(layerID, filterID));
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        /// <summary>
        /// Unlike the opacity and enabled setters, this does not set the preset changed flag.
        /// </summary>
        public void SetFiltersAmount(uint layerID, double newAmount)
        {
            this.SetFiltersAmountBase(layerID, newAmount);
            this._uiController.RaiseFiltersAmountChanged(this.GetLayer(layerID), newAmount);
        }

        public void SetLayerOriginalTextureModyfied(uint layerID)
        {
            var layer = this.GetLayer(layerID);

            this.SetLayerOriginalTextureModyfiedBase(layer);
        }

        public void SetFilterEnabled(uint layerID, uint filterID, bool isEnable)
        {
            this.SetFilterEnabledBase(layerID, filterID, isEnable);
            this._uiController.RaiseFilterChanged(this.GetLayer(layerID), this.GetFilter(layerID, filterID));
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        /// <summary>
        /// Batched base work only. No UI event is raised and no flag is set.
        /// </summary>
        public void SetAllFilterDisableForExtraFilter(uint layerID)
        {
            this.BeginUpdate();
            this.SetAllFilterDisableForExtraFilterBase(layerID);
            this.EndUpdate();
        }

        public void SetAllFilterEnableForExtraFilter(uint layerID)
        {
            this.BeginUpdate();
            this.SetAllFilterEnableForExtraFilterBase(layerID);
            this.EndUpdate();
        }

        public IFiltersGroupDTO CloneFiltersGroupForNewPreset(uint layerID)
        {
            return this.CloneFiltersGroupForNewPresetBase(layerID);
        }

        /// <summary>
        /// A blend mode change also marks the layer's preset as changed.
        /// </summary>
        public void SetLayerBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            this.SetLayerBlendModeBase(layerID, blendMode);
            this._uiController.RaiseLayerBlendModeChanged(this.GetLayer(layerID), blendMode);
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        /// <summary>
        /// The preview pair raises no event and sets no flag. The caller passes the mode to return
        /// to in ReturnBlendModeAfterPreview.
        /// </summary>
        public void PreviewBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            this.PreviewBlendModeBase(layerID, blendMode);
        }

        public void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode)
        {
            this.ReturnBlendModeAfterPreviewBase(layerID, blendMode);
        }

        public void SetFilterBlendMode(uint layerID, uint filterID, BlendModeEnum blendMode)
        {
            this.SetFilterBlendModeBase(layerID, filterID, blendMode);
            // The preset flag is set before the filter is looked up, so it is set even when
            // filterID no longer resolves. In that case only the update event is skipped.
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
            var filter = this.GetFilter(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            this._uiController.RaiseFilterUpdated(layerID, filter);
        }

        /// <summary>
        /// Only the named layer gets an enabled-changed event here. The other layers are not
        /// recomputed, unlike in SetCurrentLayer and MoveLayer.
        /// </summary>
        public void ChangeLayerEnabled(uint layerID)
        {
            this.ChangeLayerEnabledBase(layerID);

            this._uiController.RaiseLayerEnabledChanged(this.GetLayer(layerID));
        }

        public void SetFilterWrapped(uint layerID, uint filterID, bool isFilterWrapped)
        {
            // Wrapping a filter raises a filter-changed event but sets no flag.
            this.SetFilterWrappedBase(layerID, filterID, isFilterWrapped);
            this._uiController.RaiseFilterChanged(this.GetLayer(layerID), this.GetFilter(layerID, filterID));
        }

        /// <summary>
        /// A null preset is ignored. SetPresetBase runs inside a batch, and the event carries
        /// whatever it returned; a null return means no event is raised. This method sets neither
        /// the preset nor the workspace flag.
        /// </summary>
        public virtual void UpdateFilterGroup(uint layerID, IFiltersGroupDTO presetData)
        {
            if (presetData == null)
            {
                return;
            }

            this.BeginUpdate();
            var oldValue = this.SetPresetBase(layerID, presetData);
            this.EndUpdate();

            if (oldValue != null)
            {
                this._uiController.RaiseFiltersGroupChanged(layerID, oldValue, null);
            }
        }

        /// <summary>
        /// Follows the same pattern as UpdateFilterGroup, but also marks the preset as changed. The
        /// workspace flag is not set here.
        /// </summary>
        public void SetWorkspace(uint layerID, string workspaceId)
        {
            this.BeginUpdate();
            var oldValue = this.SetWorkspaceBase(layerID, workspaceId);
            this.EndUpdate();

            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));

            if (oldValue != null)
            {
                this._uiController.RaiseFiltersGroupChanged(layerID, oldValue, null);
            }
        }

        public void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID)
        {
            this.PrepareFilterDodgeBurnBase(layerID, filterDodgeBurnID);
        }

        public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
        {
            return GetFilterDodgeBurnBase(filterDodgeBurn);
        }

        public List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer)
        {
            return GetFiltersListDodgeBurnBase(parentLayer);
        }

        public IFilterDTO GetLensCorrectionFilter(uint layerID)
        {
            // Passes false, so the lens correction filter is only looked up.
            // GetOrCreateLensCorrectionFilter passes true, so the base may add the filter.
            return this.GetLensCorrectionBase(layerID, false);
        }

        public IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID)
        {
            return this.GetLensCorrectionBase(layerID, isCreate: true);
        }

        public bool IsCanContainLensCorrectionFilter(uint layerID)
        {
            return this.IsCanContainLensCorrectionFilterBase(layerID);
        }

        /// <summary>
        /// The orientation is always applied. Masks and previews are transformed only when
        /// isUpdatePreviewsAndMasks is true, and they use the difference carried in flipRotateInfo,
        /// so each such call applies that difference to them again.
        /// </summary>
        public void SetImageOrientation(FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks)
        {
            var orientation = flipRotateInfo.GetImageOrientation();
            this.SetImageOrientationBase(orientation);

            if (isUpdatePreviewsAndMasks)
            {
                UpdatePreviewAndMasksAfterFlipRotate(flipRotateInfo.FlipRotateInfoDifference);
            }
        }

        /// <summary>
        /// The selected filter is reported as both the current layout and the current filter.
        /// </summary>
        public void SelectFilter(uint filterID)
        {
            var selectedFilter = this.SelectFilterBase(filterID);

            this._uiController.RaiseCurrentLayoutChanged(selectedFilter);
            this._uiController.RaiseCurrentFilterChanged(selectedFilter);
        }

        public void AddFilter(string filterName)
        {
            // Adds to the current layer with no history filter.
            this.AddFilter(this.CurrentLayer.ID, filterName, null);
        }

        /// <summary>
        /// Returns null without any change when the layer does not exist. When AddFilterBase
        /// returns null, the flags and events are skipped and null is returned.
        /// </summary>
        public IFilterDTO AddFilter(uint layerID, string filterName, IFilterDTO historyFilter)
        {
            var layer = this.GetLayer(layerID);
            if (layer == null)
            {
                return null;
            }

            this.BeginUpdate();
            IFilterDTO filter = AddFilterBase(layerID, filterName, historyFilter);
            this.EndUpdate();

            if (filter != null)
            {
                this.SetIsPresetChangedAfterChangedFilters(layer);
                this.SetIsWorkspaceChangedAfterChangedFilters(layer);

                //update number in filtergroup
                this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, filter);
            }

            return filter;
        }

        public void SetLayerName(uint layerID, string name)
        {
            var layer = this.GetLayer(layerID);
            if (layer == null)
            {
                return;
            }

            // The name is passed on unchecked; only a missing layer stops the call.
            SetLayerNameBase(layer, name);
            this._uiController.RaiseLayerNameChanged(layerID, name);
        }

        /// <summary>
        /// Starts an erase session. Returns null and changes nothing when PrepareEraseBase gives no
        /// image. Otherwise it saves and then clears the highlights, and stacks two layers with the
        /// same image above layerID: "erase_bottom" first, then a top layer with the given name
        /// placed after the bottom one. Neither layer is announced to the UI. The batch ends with
        /// EndUpdateWaitRender, and the top layer is returned.
        /// </summary>
        public ILayout PrepareErase(uint layerID, string layerName)
        {
            var image = this.PrepareEraseBase();

            if (image == null)
            {
                return null;
            }

            this.BeginUpdate();

            // The states must be saved before they are switched off. Saving afterwards would
            // record false, and the session end would never turn the highlights back on.
            this._lastDoShowColdPixels = this._doShowColdPixels;
            this._lastDoShowHotPixels = this._doShowHotPixels;
            if (this._lastDoShowColdPixels)
            {
                this.SetShowColdPixels(false);
            }

            if (this._lastDoShowHotPixels)
            {
                this.SetShowHotPixels(false);
            }

            var eraseImageLayerBottom = this.AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, "erase_bottom", string.Empty, layerID, isLayerWithInitialFilter: true));
            // The top layer is inserted after the bottom layer's id, so the bottom layer has to
            // exist first.
            var eraseImageLayerTop = this.AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, layerName, string.Empty, eraseImageLayerBottom.ID, isLayerWithInitialFilter: true));

            this._eraseLayersIds.Add(eraseImageLayerBottom.ID);
            this._eraseLayersIds.Add(eraseImageLayerTop.ID);

            this.EndUpdateWaitRender();
            return eraseImageLayerTop;
        }

        /// <summary>
        /// Builds a fresh bottom and top pair from EraseBase's image above eraseLayerID, and only
        /// then removes the previously tracked pair. When EraseBase gives no image, it returns null
        /// and the old pair stays. The highlights are not touched, so they stay as PrepareErase
        /// left them.
        /// </summary>
        public ILayout Erase(uint eraseLayerID, string layerName)
        {
            var image = this.EraseBase(eraseLayerID);

            if (image == null)
            {
                return null;
            }

            this.BeginUpdate();

            
            var eraseImageLayerBottom = this.AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, "erase_bottom", string.Empty, eraseLayerID, isLayerWithInitialFilter: true));
            var eraseImageLayerTop = this.AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, layerName, string.Empty, eraseImageLayerBottom.ID, isLayerWithInitialFilter: true));

            // remove old erase layers and add new
            foreach (var eraseLayerId in this._eraseLayersIds)
            {
                // Removal goes through RemoveLayerBase, so no UI event is raised for the temporary
                // layers.
                this.RemoveLayerBase(eraseLayerId);
            }

            // The list is cleared and refilled after the loop rather than inside it, since
            // changing a List while a foreach walks it throws.
            this._eraseLayersIds.Clear();
            this._eraseLayersIds.Add(eraseImageLayerBottom.ID);
            this._eraseLayersIds.Add(eraseImageLayerTop.ID);

            this.EndUpdateWaitRender();
            return eraseImageLayerTop;
        }

        /// <summary>
        /// Ends the erase session and keeps only eraseLayerID. It sets that layer's cache file
        /// name, removes every other tracked id, marks the layer original-texture-modified and
        /// restores the saved highlights. Only then is the layer announced and made current. When
        /// the layer is not found, it returns at once and leaves the session and the highlights as
        /// they were.
        /// </summary>
        public void CompleteErase(uint eraseLayerID, string cacheNameImageFile)
        {
            var topEraserLayer = this.GetLayer(eraseLayerID);
            if (topEraserLayer == null)
            {
                return;
            }

            this.SetLayerCacheNameImageFileBase(topEraserLayer, cacheNameImageFile);

            this.BeginUpdate();

            foreach (var eraseLayerId in this._eraseLayersIds)
            {
                if (eraseLayerId == eraseLayerID)
                {
                    continue;
                }

                this.RemoveLayerBase(eraseLayerId);
            }

            this._eraseLayersIds.Clear();

            this.SetLayerOriginalTextureModyfiedBase(topEraserLayer);

            if (this._lastDoShowColdPixels)
            {
                this.SetShowColdPixels(true);
            }

            if (this._lastDoShowHotPixels)
            {
                this.SetShowHotPixels(true);
            }

            // Raised while CurrentLayer is still the layer that was current before, so that
            // layer's id is reported as the insertion point. SetCurrentLayer follows.
            this._uiController.RaiseLayerAdded(topEraserLayer, this.CurrentLayer.ID);
            this.SetCurrentLayer(topEraserLayer.ID);

            this.EndUpdateWaitRender();
        }

        /// <summary>
        /// SetLuminosityMaskBase returns the layer or filter that received the mask, or null. On a
        /// non-null result, CopyProcessorFromZoom runs before the mask previews are refreshed. The
        /// two type checks are independent, so an object that is both kinds would refresh both.
        /// </summary>
        public ILayout SetLuminosityMask(uint layerID)
        {
            var layout = this.SetLuminosityMaskBase(layerID);
            
            if (layout != null)
            {
                this.CopyProcessorFromZoom();

                // update mask on previews in ui
                if (layout is ILayer)
                {
                    LayerMaskUpdate((ILayer)layout, isCacheMask: true);
                }

                if (layout is IFilterDTO)
                {
                    FilterMaskUpdate((IFilterDTO)layout, isCacheMask: true);
                }
            }

            return layout;
        }

        /// <summary>
        /// Starts a clone-and-stamp session, saving and clearing the highlights in the same way as
        /// PrepareErase. It adds one masked temporary layer above layerID, which is not announced
        /// to the UI, and returns that layer's id. It returns 0 and changes nothing when
        /// PrepareCloneAndStampBase gives no image.
        /// </summary>
        public uint PrepareCloneAndStamp(uint layerID)
        {
            var image = this.PrepareCloneAndStampBase();
            
            if (image == null)
            {
                return 0;
            }

            this.BeginUpdate();

            this._lastDoShowColdPixels = this._doShowColdPixels;
            this._lastDoShowHotPixels = this._doShowHotPixels;
            if (this._lastDoShowColdPixels)
            {
                this.SetShowColdPixels(false);
            }

            if (this._lastDoShowHotPixels)
            {
                this.SetShowHotPixels(false);
            }

            var cloneAndStampLayer = this.AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, "clone_and_stamp", string.Empty, layerID, isLayerWithInitialFilter: true, isNeedMask: true));

            this._cloneAndStampLayerID = cloneAndStampLayer.ID;

            this.EndUpdateWaitRender();
            return this._cloneAndStampLayerID.Value;
        }

        /// <summary>
        /// Only returns the base result. The temporary layer and _cloneAndStampLayerID stay until
        /// CompleteCloneAndStamp or CancelCloneAndStamp runs.
        /// </summary>
        public MiplImage GetCloneAndStampResult()
        {
            return this.CompleteCloneAndStampBase();
        }

        /// <summary>
        /// The parameter is only used to check that the layer exists and to read the insertion id.
        /// The layer actually removed is the one held in _cloneAndStampLayerID. The replacement
        /// layer is built from the given image, name and cache file with a mask. It is marked
        /// modified, the session id is cleared, the highlights are restored, and the layer is
        /// announced and made current.
        /// </summary>
        public void CompleteCloneAndStamp(uint cloneAndStampLayerID, MiplImage image, string layerName, string cacheNameImageFile)
        {
            var layer = this.GetLayer(cloneAndStampLayerID);
            if (layer == null)
            {
                return;
            }

            this.BeginUpdate();

            this.RemoveLayerBase(this._cloneAndStampLayerID.Value);

            var cloneAndStampLayer = this.AddImageLayerWithInitialFilterBase(new AddImageLayerParameters(image, layerName, cacheNameImageFile, layer.ID, isLayerWithInitialFilter: true,isNeedMask: true));

            this.SetLayerOriginalTextureModyfiedBase(cloneAndStampLayer);
            
            this._cloneAndStampLayerID = null;

            if (this._lastDoShowColdPixels)
            {
                this.SetShowColdPixels(true);
            }

            if (this._lastDoShowHotPixels)
            {
                this.SetShowHotPixels(true);
            }

            this._uiController.RaiseLayerAdded(cloneAndStampLayer, this.CurrentLayer.ID);
            this.SetCurrentLayer(cloneAndStampLayer.ID);

            this.EndUpdateWaitRender();
        }

        /// <summary>
        /// Returns at once when the given layer is not found. Otherwise it leaves the processing
        /// manager's clone-and-stamp mode, restores the highlights, removes the temporary layer
        /// without a UI event and clears the session id.
        /// </summary>
        public void CancelCloneAndStamp(uint cloneAndStampLayerID)
        {
            if (this.GetLayer(cloneAndStampLayerID) == null)
            {
                return;
            }

            this.BeginUpdate();

            this.ProcessingManager.ExitCloneAndStampMode();

            if (this._lastDoShowColdPixels)
            {
                this.SetShowColdPixels(true);
            }

            if (this._lastDoShowHotPixels)
            {
                this.SetShowHotPixels(true);
            }

            this.RemoveLayerBase(this._cloneAndStampLayerID.Value);
            this._cloneAndStampLayerID = null;

            this.EndUpdateWaitRender();
        }

        /// <summary>
        /// A call with no open erase session does nothing. Otherwise it removes both temporary
        /// layers without UI events and restores the highlights saved by PrepareErase.
        /// </summary>
        public void CancelErase()
        {
            if (this._eraseLayersIds == null || this._eraseLayersIds.Count == 0)
            {
                return;
            }

            this.BeginUpdate();

            foreach (var layerId in this._eraseLayersIds)
            {
                this.RemoveLayerBase(layerId);
            }

            this._eraseLayersIds.Clear();

            if (this._lastDoShowColdPixels)
            {
                this.SetShowColdPixels(true);
            }

            if (this._lastDoShowHotPixels)
            {
                this.SetShowHotPixels(true);
            }

            this.EndUpdateWaitRender();
        }

        public void SetTransformMatrixFromDocument(SetTransformMatrixParameters parameters)
        {
            // Unlike SetTransformMatrixWaitRender, this is not wrapped in an update batch.
            this.SetTransformMatrixBase(parameters);
        }

        /// <summary>
        /// Enqueues one operation carrying the old canvas size on every main processor. When
        /// _processingManager is null, nothing happens.
        /// </summary>
        public void ChangeCanvasSize(Size oldCanvasSize)
        {
            ChangeCanvasSizeOperation operation = new ChangeCanvasSizeOperation(oldCanvasSize);
            this._processingManager?.EnqueueOperationAllMain(operation);
        }

        public void SetTransformMatrixWaitRender(SetTransformMatrixParameters parameters)
        {
            this.BeginUpdate();
            this.SetTransformMatrixBase(parameters);
            this.EndUpdateWaitRender();
        }

        public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc = false)
        {
            return this.GetTransformMatrixBase(layerID, matrixForDoc);
        }

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerId)
        {
            return this.GetMaskEmptyParametersBase(layerId);
        }

        /// <summary>
        /// The id is looked up both as a layer and as a filter, and each match is refreshed
        /// independently. The task ends when both refreshes have.
        /// </summary>
        public System.Threading.Tasks.Task LayoutMaskUpdate(uint id, bool isUpdateOnlyPreview = false, bool isCacheMask = false)
        {
            var updates = new List<System.Threading.Tasks.Task>();
            var layer = this.GetLayer(id);
            if (layer != null)
            {
                updates.Add(this.LayerMaskUpdate(layer, isUpdateOnlyPreview, isCacheMask));
            }

            var filter = this.GetFilter(id);
            if (filter != null)
            {
                updates.Add(this.FilterMaskUpdate(filter, isUpdateOnlyPreview, isCacheMask));
            }

            return System.Threading.Tasks.Task.WhenAll(updates);
        }

        /// <summary>
        /// Unless only the preview is refreshed, the mask state is changed on the calling thread.
        /// The state is copied into a local before the task starts, so the background update uses
        /// the state as of this call. The changed event is raised from a thread-pool thread, so WPF
        /// handlers must marshal to the dispatcher before touching controls.
        /// </summary>
        private System.Threading.Tasks.Task LayerMaskUpdate(ILayer layer, bool isUpdateOnlyPreview = false, bool isCacheMask = false)
        {
            if (!isUpdateOnlyPreview)
            {
                this.ChangeLayerMaskStateBase(layer);
            }

            var maskState = layer.MaskState;
            return System.Threading.Tasks.Task.Run(() =>
            {
                var maskm = LayerMaskUpdateBase(layer, maskState, isUpdateOnlyPreview, isCacheMask);
                this._uiController.RaiseLayerMaskChanged(layer.ID, maskm);
            });
        }

        private System.Threading.Tasks.Task FilterMaskUpdate(IFilterDTO filter, bool isUpdateOnlyPreview = false, bool isCacheMask = false)
        {
            if (!isUpdateOnlyPreview)
            {
                // The filter's mask state is changed through its parent layer's id.
                this.ChangeFilterMaskStateBase(filter, filter.ParentLayerID);
            }

            var maskState = filter.MaskState;
            return System.Threading.Tasks.Task.Run(() =>
            {
                var maskm = FilterMaskUpdateBase(filter, maskState, isUpdateOnlyPreview, isCacheMask);
                this._uiController.RaiseFilterMaskChanged(filter.ID, maskm);
            });
        }

        /// <summary>
        /// Raises the same event as SetLayerOpacity, so the UI shows the preview value like a final
        /// one.
        /// </summary>
        public void PreviewSetOpacity(uint layerID, double newOpacity)
        {
            this.PreviewSetOpacityBase(layerID, newOpacity);
            this._uiController.RaiseLayerOpacityChanged(this.GetLayer(layerID), newOpacity);
        }

        public void PreviewSetFiltersAmount(uint layerID, double newAmount)
        {
            this.PreviewSetFiltersAmountBase(layerID, newAmount);
            this._uiController.RaiseFiltersAmountChanged(this.GetLayer(layerID), newAmount);
        }

        public void PreviewSetOpacityFilter(uint layerID, uint filterID, double newOpacity)
        {
            this.PreviewSetOpacityFilterBase(layerID, filterID, newOpacity);
            // A null effect is reported here, and unlike the layer-level previews this one also
            // marks the preset as changed.
            this._uiController.RaiseEffectUpdated(layerID, filterID, null);
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        /// <summary>
        /// Applies each pair in list order inside one batch. The result pairs each effect with
        /// whether the base accepted the value, and a failed pair does not stop the ones after it.
        /// </summary>
        public List<Tuple<IEffectDTO, bool>> SetEffectsParameters(IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            var results = new List<Tuple<IEffectDTO, bool>>();
            this.BeginUpdate();
            foreach (var pair in effectValuePairs)
            {
                var successfulSet = this.SetEffectParameter(pair.Item1, pair.Item2);
                results.Add(new Tuple<IEffectDTO, bool>(pair.Item1, successfulSet));
            }

            this.EndUpdate();
            return results;
        }

        /// <summary>
        /// The effect must be an EffectDTO, since the casts throw InvalidCastException otherwise.
        /// The lens correction effect, recognised by the name "MIPLLensCorrectionEffect", is passed
        /// as a vector parameter. When the base returns null, the method returns false with no
        /// event and no flag.
        /// </summary>
        public bool SetEffectParameter(IEffectDTO effect, IEffectDTO historyEffect)
        {
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var isVector = effect.EffectName == "MIPLLensCorrectionEffect";

            var newEffect = this.SetEffectParameterBase(effect, historyEffect, isVector);
            if (newEffect == null)
            {
                return false;
            }

            this._uiController.RaiseEffectUpdated(layerID, filterID, newEffect);
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
            return true;
        }

        /// <summary>
        /// Same rules as the history overload, but takes a plain value. It opens no batch of its
        /// own.
        /// </summary>
        public bool SetEffectParameter(IEffectDTO effect, double value)
        {
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var isVector = effect.EffectName == "MIPLLensCorrectionEffect";

            var newEffect = this.SetEffectParameterBase(effect, value, isVector);
            if (newEffect == null)
            {
                return false;
            }

            this._uiController.RaiseEffectUpdated(layerID, filterID, newEffect);
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
            return true;
        }

        /// <summary>
        /// Applies each preview value in order inside one batch, without reporting per-pair
        /// results.
        /// </summary>
        public void PreviewSetEffectsParameters(IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            this.BeginUpdate();
            foreach (var pair in effectValuePairs)
            {
                this.PreviewSetEffectParameter(pair.Item1, pair.Item2);
            }

            this.EndUpdate();
        }

        /// <summary>
        /// Same cast rule as SetEffectParameter. A null result from the base raises nothing.
        /// </summary>
        public void PreviewSetEffectParameter(IEffectDTO effect, double value)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var newEffect = this.PreviewSetEffectParameterBase(effect, value);
            if (newEffect == null)
            {
                return;
            }

            this._uiController.RaiseEffectUpdated(layerID, filterID, newEffect);
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        public void SetParameterOptionalDataInfo(IEffectDTO effect, object optionalDataInfo)
        {
            // Stores the info only. No event is raised and no flag is set.
            this.SetParameterOptionalDataInfoBase(effect, optionalDataInfo);
        }

        /// <summary>
        /// Uses the same cast rule and null handling as the effect setters.
        /// </summary>
        public void SetParameterOptionalData(IEffectDTO effect, object optionalData)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var newEffect = this.SetParameterOptionalDataBase(effect, optionalData);
            if (newEffect == null)
            {
                return;
            }

            this._uiController.RaiseEffectUpdated(layerID, filterID, newEffect);
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        public void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var newEffect = this.PreviewSetOptionalDataBase(effect, newOptionalData);
            if (newEffect == null)
            {
                return;
            }

            this._uiController.RaiseEffectUpdated(layerID, filterID, newEffect);
            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        /// <summary>
        /// Resets every filter and the lens correction in one batch. Dodge-burn and sun-rays
        /// filters then get a brush reinit event, because their brush state follows their reset
        /// values. The workspace flag is not set here.
        /// </summary>
        public virtual void ResetAllFilters(uint layerID)
        {
            var layer = this.GetLayer(layerID);

            this.BeginUpdate();
            this.ResetAllFiltersBase(layerID);
            this.ResetLensCorrection(layerID);
            this.EndUpdate();

            this.SetIsPresetChangedAfterChangedFilters(layer);
            this.GetFiltersListDodgeBurnBase(layer).ForEach(this.UpdateBrushState);
            this.GetFiltersListSunLightRaysBase(layer).ForEach(this.UpdateBrushState);
            this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, null);
        }

        /// <summary>
        /// Returns early when either the layer or the filter is missing. UpdateBrushState raises a
        /// reinit event only for dodge-burn and sun-rays filters.
        /// </summary>
        public void ResetFilter(uint layerID, uint filterID)
        {
            var layer = this.GetLayer(layerID);
            if (layer == null)
            {
                return;
            }

            var filter = this.GetFilter(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            this.BeginUpdate();
            this.ResetFilterBase(layerID, filterID);
            this.EndUpdate();

            this.SetIsPresetChangedAfterChangedFilters(layer);

            this.UpdateBrushState(filter);
            this._uiController.RaiseFilterUpdated(layerID, filter);
        }

        public void MoveFilter(uint filterID, uint moveOverFilterID)
        {
            this.MoveFilter(this.CurrentLayer.ID, filterID, moveOverFilterID);
        }

        /// <summary>
        /// Returns early when the layer or the filter is missing. The move runs outside an update
        /// batch. Afterwards it raises the moved event, then the group event with the moved filter,
        /// and sets both the preset and the workspace flags.
        /// </summary>
        public void MoveFilter(uint layerID, uint filterID, uint moveOverFilterID)
        {
            var layer = this.GetLayer(layerID);
            if (layer == null)
            {
                return;
            }

            var filter = this.GetFilter(layerID, filterID);
            if (filter == null)
            {
                return;
            }
            this.MoveFilterBase(layerID, filterID, moveOverFilterID);

            this._uiController.RaiseFilterMoved(layerID, filterID, moveOverFilterID);
            this._uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, filter);

            this.SetIsPresetChangedAfterChangedFilters(this.GetLayer(layerID));
            this.SetIsWorkspaceChangedAfterChangedFilters(this.GetLayer(layerID));
        }

        /// <summary>
        /// Opens an empty batch so that the current state is rendered again. When isWait is false,
        /// an empty operation is added and the batch ends with EndUpdateRenderOriginal(true)
        /// instead of EndUpdateWaitRender.
        /// </summary>
        public void ForceRenderCurrentState(bool isWait = true)
        {
            this.BeginUpdate();
            if (isWait)
            {
                this.EndUpdateWaitRender();
            }
            else
            {
                this.AddEmptyOperationBase();
                this.EndUpdateRenderOriginal(true);
            }
        }

        public List<ILayer> CloneLayers()
        {
            return this.CloneLayersBase();
        }
        
        /// <summary>
        /// Stores the mask. When requested, it refreshes only the mask preview, leaving the mask
        /// state unchanged. The two-argument overload never refreshes the preview.
        /// </summary>
        public void SetMask(ILayout layout, List<byte> mask, bool isUpdateMaskPreview)
        {
            this.SetMaskBase(layout,mask);
            if (isUpdateMaskPreview)
            {
                LayoutMaskUpdate(layout.ID, isUpdateOnlyPreview: true);
            }
        }

        public void SetMask(ILayout layout, List<byte> mask)
        {
            this.SetMaskBase(layout, mask);
        }

        /// <summary>
        /// Handles only Layer and FilterDTO instances; other implementations are skipped. A mask is
        /// transformed and reported only when one exists, while each layer preview is always
        /// flipped and reported. Filter masks of every filter in the layer's group are transformed
        /// too.
        /// </summary>
        public void UpdatePreviewAndMasksAfterFlipRotate(FlipRotateInfoDiff diff)
        {
            foreach (var layer in this.Layers)
            {
                if (layer is Layer castLayer)
                {
                    if (castLayer?.ImageMask != null)
                    {
                        castLayer.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(castLayer.ImageMask, diff);
                        this._uiController.RaiseLayerMaskChanged(castLayer.ID, castLayer.ImageMask);
                    }

                    castLayer.FlipRotateImagePreview(diff);
                    this._uiController.RaiseLayerPreviewImageChanged(castLayer.ID);

                    foreach (var filter in castLayer.FiltersGroup.Filters)
                    {
                        if (filter is FilterDTO filterCl)
                        {
                            if (filterCl?.ImageMask != null)
                            {
                                filterCl.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(filterCl.ImageMask, diff);
                                this._uiController.RaiseFilterMaskChanged(filterCl.ID, filterCl.ImageMask);
                            }
                        }
                    }
                }
            }
        }

        public TemperatureTintData GetTemperatureTint(Point pixelPosition)
        {
            return this.GetTemperatureTintBase(pixelPosition);
        }

        public TemperatureTintData GetTemperatureTint(PixelRGBFloat pixel)
        {
            return this.GetTemperatureTintBase(pixel);
        }
        #endregion

        #region Explainable methods
        /// <summary>
        /// Returns null for a null layer. Otherwise it builds the group from the first entry of
        /// AppStorages.WorkspacesList.Workspaces, so that list must hold at least one workspace.
        /// </summary>
        protected IFiltersGroupDTO CreateFilterGroup(ILayer layer)
        {
            if (layer == null)
            {
                return null;
            }

            WorkspaceInfo nashLookWorkspace = AppStorages.WorkspacesList.Workspaces[0];
            var filtersGroup = CreateFilterGroupBase(layer, nashLookWorkspace);

            return filtersGroup;
        }

        /// <summary>
        /// Once IsPresetChanged is true, later calls return early. So the UI receives one
        /// FiltersInLayerChanged event per layer until something clears the flag. The layer must
        /// not be null, because the flag is read directly.
        /// </summary>
        internal void SetIsPresetChangedAfterChangedFilters(ILayer layer)
        {
            if (layer.IsPresetChanged)
            {
                return;
            }

            SetIsPresetChanged(layer);
            this._uiController.RaiseFiltersInLayerChanged(layer);
        }

        /// <summary>
        /// Follows the same once-only rule as the preset flag, but for IsWorkspaceChanged.
        /// </summary>
        internal void SetIsWorkspaceChangedAfterChangedFilters(ILayer layer)
        {
            if (layer.IsWorkspaceChanged)
            {
                return;
            }

            SetIsWorkspaceChanged(layer);
            this._uiController.RaiseFiltersInLayerChanged(layer);
        }

        /// <summary>
        /// Raises a reinit event only for dodge-burn and sun-rays filters, since those are the
        /// filters that carry a brush.
        /// </summary>
        internal void UpdateBrushState(IFilterDTO filter)
        {
            if (filter.FilterType == Filters.DodgeBurn || filter.FilterType == Filters.SunRays)
            {
                this._uiController.RaiseReinitBrush(filter.ID);
            }
        }

        /// <summary>
        /// The field is written before the base call, so a session started later saves the value
        /// that is actually in effect.
        /// </summary>
        public void SetShowColdPixels(bool show)
        {
            this._doShowColdPixels = show;
            this.SetShowColdPixelsBase(show);
        }

        public void SetShowHotPixels(bool show)
        {
            this._doShowHotPixels = show;
            this.SetShowHotPixelsBase(show);
        }
        #endregion

        #region LayersManager methods from interface


        public void StartDocumentLoad()
        {
            this._uiController.StartDocumentLoad();
        }

        public void StopDocumentLoad()
        {
            this._uiController.StopDocumentLoad();
        }

        /// <summary>
        /// Both this and GetStampLayersResult return the image from GetMergedImageBase.
        /// </summary>
        public MiplImage GetMergeLayersResult()
        {
            return this.GetMergedImageBase();
        }
        public MiplImage GetStampLayersResult()
        {
            return this.GetMergedImageBase();
        }

        /// <summary>
        /// After the base change, preset previews are refreshed and the new mode is reported. Being
        /// virtual, this also governs ApplyFillImageModeTolayer.
        /// </summary>
        public virtual void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false)
        {
            this.SetImageMappingModeBase(layerId, imageMappingMode, ignoreRotation);
            this._uiController.UpdatePresetsPreview();
            this._uiController.ImageMappingModeChanged(imageMappingMode);
        }

        /// <summary>
        /// Uses FillImage and always ignores rotation.
        /// </summary>
        public void ApplyFillImageModeTolayer(uint layerId)
        {
            this.SetImageMappingMode(layerId, ImageMappingModes.FillImage, ignoreRotation: true);
        }

        /// <summary>
        /// For the retouch modules listed, the current layer's id is set as the current layout. In
        /// any other module the layout is left unchanged.
        /// </summary>
        public void SetCurrentModeLayout()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.AutoRetouch:
                case NavigationToViewEnum.ManualRetouch:
                case NavigationToViewEnum.RedEye:
                case NavigationToViewEnum.Eyelin:
                case NavigationToViewEnum.DuplicateRetouch:
                    this.SetCurrentLayout(this.CurrentLayer.ID);
                    break;
            }
        }

        /// <summary>
        /// The value is written under the named develop parameter and reported to the UI with its
        /// matching enum. The two methods below follow the same pattern.
        /// </summary>
        public void SetDefringe(uint layerId, double newValue)
        {
            this.SetDevelopParameterValueBase(layerId, "DefringeOn", newValue);
            this._uiController.DevelopParametersChanged(newValue, DevelopParametersEnum.Defringe);
        }

        public void SetChromaticAberration(uint layerId, double newValue)
        {
            this.SetDevelopParameterValueBase(layerId, "ChromaticAberrationOn", newValue);
            this._uiController.DevelopParametersChanged(newValue, DevelopParametersEnum.ChromaticAberration);
        }

        public void SetAutoLensCorrection(uint layerId, double newValue)
        {
            this.SetDevelopParameterValueBase(layerId, "AutoLensCorrectionOn", newValue);
            this._uiController.DevelopParametersChanged(newValue, DevelopParametersEnum.AutoLensCorrection);
        }

        /// <summary>
        /// Returns null when the layer is missing. A non-image layer uses the Normal data. A raw
        /// image layer prefers Raw, then Img, then Normal, and a non-raw image layer prefers Img,
        /// then Normal. An entry that is missing or is not a Dictionary&lt;string, object&gt;
        /// becomes null through the as cast and falls through to the next choice. The result is
        /// still null when all three are null.
        /// </summary>
        public Dictionary<string, object> GetFilterExpandedData(uint layerId, Filters filterType)
        {
            var layer = this.GetLayer(layerId);
            if (layer == null)
            {
                return null;
            }
            
            var filterDataNormalImg = FilterExpandedCollection.GetFilterExpandedData(filterType, EffectInfoTypeEnum.Normal) as Dictionary<string, object>;
            var filterDataRawImg = FilterExpandedCollection.GetFilterExpandedData(filterType, EffectInfoTypeEnum.Raw) as Dictionary<string, object>;
            var filterDataHistogramImg = FilterExpandedCollection.GetFilterExpandedData(filterType, EffectInfoTypeEnum.Img) as Dictionary<string, object>;

            Dictionary<string, object> filterDataResult;

            if (layer.LayerType != LayerTypeEnum.ImageLayer)
            {
                filterDataResult = filterDataNormalImg;
            }
            else
            {
                if (layer.IsRaw)
                {
                    filterDataResult = filterDataRawImg ?? filterDataHistogramImg ?? filterDataNormalImg;
                }
                else
                {
                    filterDataResult = filterDataHistogramImg ?? filterDataNormalImg;
                }
            }

            return filterDataResult;
        }

        /// <summary>
        /// Public entry to the base copy. SetLuminosityMask also calls it before refreshing masks.
        /// </summary>
        public void CopyProcessorFromZoom()
        {
            this.CopyProcessorFromZoomBase();
        }


        #endregion
    }
}
