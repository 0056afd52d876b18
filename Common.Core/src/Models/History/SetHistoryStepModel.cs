/*
 * Brings the live layers of a document into line with a saved history step read from a
 * property-list file. SetStep loads the root dictionary and reads orientation and crop from it. It
 * then deserializes the stored layers, removes layers the step lacks, and walks each stored layer
 * in order, adding, moving or updating the matching live layer together with its filter group,
 * filters, sub-filters, effects and masks, but only where states differ. IDs whose masks were
 * replaced are collected along the way and returned in Result with crop, orientation, active layer
 * and canvas size.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.DTO;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Models.History {
    public class SetHistoryStepModel {
        private readonly ICacheManager _cacheManager;
        private readonly IHistoryLayersManager _layersManager;
        private readonly IDeserializeSpecific _deserializeSpecific;
        private readonly INumberGeneratorService _numberGeneratorService;
        private DeserializeLayers _deserializeLayers;
        private LayerParserModel _layerParserModel;
        private FiltersGroupParserModel _filtersGroupParserModel;
        /// <summary>
        /// IDs of layers and filters whose mask was replaced. A new list is created for each parsed
        /// step and handed by reference into Result, so each Result keeps only its own step's IDs.
        /// </summary>
        private List<uint> _updateMaskPreviewLayoutList;

        public SetHistoryStepResult Result { get; private set; }

        public SetHistoryStepModel(IHistoryLayersManager layersManager, ICacheManager cacheManager, INumberGeneratorService numberGeneratorService, IDeserializeSpecific deserializeSpecific) {
            _cacheManager = cacheManager ?? throw new ArgumentNullException(nameof(cacheManager));
            _layersManager = layersManager ?? throw new ArgumentNullException(nameof(layersManager));
            _deserializeSpecific = deserializeSpecific ?? throw new ArgumentNullException(nameof(deserializeSpecific));
            _numberGeneratorService = numberGeneratorService ?? throw new ArgumentNullException(nameof(numberGeneratorService));
            Init();
        }

        /// <summary>
        /// Returns ErrorLoad and leaves layers and Result untouched when the file cannot be read
        /// into a root dictionary; otherwise it applies the step and returns NoErrors.
        /// </summary>
        public DocumentErrorsEnum SetStep(string pathToStep) {
            DictionaryNode rootNode = PListHelper.GetRootNodeFromFile(pathToStep);
            if (rootNode == null) {
                return DocumentErrorsEnum.ErrorLoad;
            }
            return ParseState(rootNode);
        }

        private void Init() {
            _deserializeLayers = new DeserializeLayers();
            _filtersGroupParserModel = new FiltersGroupParserModel(_layersManager);
            _updateMaskPreviewLayoutList = new List<uint>();
            // Result starts non-null with an empty mask list, so callers can read it before any
            // step has been set.
            Result = new SetHistoryStepResult { UpdateMaskPreviewLayoutList = new List<uint>() };
            var current = _layersManager?.CurrentLayer;
        }

        private DocumentErrorsEnum ParseState(DictionaryNode rootNode) {
            _updateMaskPreviewLayoutList = new List<uint>();
            StateParserModel stateParser = new StateParserModel();
            ImageOrientationEnum imageOrientation = stateParser.GetImageOrientation(rootNode);
            ICropAdjustment cropAdjustment = stateParser.GetCropDescription(rootNode);
            _deserializeLayers.Deserialize(rootNode);
            // Built only after Deserialize, because it needs the step's preferred canvas size.
            _layerParserModel = new LayerParserModel(_cacheManager, _layersManager, _deserializeSpecific, _deserializeLayers.PreferredStateCanvasSize);
            var historyStep = _deserializeLayers.HistoryLayers;
            // Runs before CheckLayersState, which then matches against whatever live layers
            // remain.
            _layerParserModel.DeleteWasteLayers(historyStep.Layers);
            CheckLayersState(historyStep.Layers);
            // Built last, so CurrentLayer is looked up after all layers have been added and
            // repositioned.
            SetResult(cropAdjustment, imageOrientation);
            return DocumentErrorsEnum.NoErrors;
        }

        private void SetResult(ICropAdjustment cropAdjustment, ImageOrientationEnum imageOrientation) {
            var currentLayerPos = _deserializeLayers.HistoryLayers.CurrentLayerPos;
            Result = new SetHistoryStepResult {
                CropAdjustment = cropAdjustment,
                ImageOrientation = imageOrientation,
                UpdateMaskPreviewLayoutList = _updateMaskPreviewLayoutList,
                CurrentLayer = _layerParserModel.GetActiveLayer(currentLayerPos),
                CurrentLayerPos = currentLayerPos,
                PreferredCanvasSize = _deserializeLayers.PreferredStateCanvasSize,
            };
        }

        private void CheckLayersState(List<HistoryLayerInfo> historyLayers) {
            // ID of the live layer handled in the previous iteration; a newly added layer is
            // placed relative to it, and it is 0 for the first stored layer.
            uint previousLayerID = 0;
            // Number of leading stored positions that may fall back to the live layer at the same
            // index instead of adding a new one: 1 normally, 2 when the first live layer is
            // hidden. Example: with a hidden first layer, unmatched stored layers at i=0 and i=1
            // reuse live layers 0 and 1, while an unmatched layer at i=2 is added.
            int count = 1;
            if (_layersManager.Layers.Any() && _layersManager.Layers.First().IsHidden) {
                count = 2;
            }
            for (int i = 0; i < historyLayers.Count; i++) {
                var historyLayer = historyLayers[i];
                // A live layer matches when either its state or its history ID equals the stored
                // one; the first match wins.
                ILayer currentLayer = _layersManager.Layers.FirstOrDefault(l => l.State == historyLayer.State || l.HistoryId == historyLayer.ID);
                if (currentLayer == null) {
                    if (i < count) {
                        // Requires the live list to have more than i entries.
                        currentLayer = _layersManager.Layers.ToList()[i];
                    } else {
                        _layerParserModel.AddLayer(historyLayer, previousLayerID);
                        // The added layer is found again through its HistoryId. If it cannot be
                        // found, an ArgumentException ends the loop and later stored layers are
                        // not processed.
                        currentLayer = _layersManager.Layers.FirstOrDefault(y => y.HistoryId == historyLayer.ID);
                        if (currentLayer == null) {
                            throw new ArgumentException(nameof(currentLayer));
                        }
                    }
                }
                CheckLayerState(historyLayer, currentLayer, previousLayerID, i);
                // The live ID, not the stored ID, becomes the anchor for the next added layer.
                previousLayerID = currentLayer.ID;
            }
        }

        /// <summary>
        /// Returns at once when the states are equal, so unchanged layers cost nothing. Otherwise
        /// it moves the layer to its stored index, reconciles filters, copies layer values and
        /// reloads the mask only if the mask state differs.
        /// </summary>
        private void CheckLayerState(HistoryLayerInfo historyLayer, ILayer currentLayer, uint previousLayerID, int layerHistoryPos) {
            if (currentLayer.State.Equals(historyLayer.State)) {
                return;
            }
            _layerParserModel.CheckLayerPos(currentLayer, layerHistoryPos);
            DeserializeFiltersGroup deserializeFiltersGroup = new DeserializeFiltersGroup(_cacheManager, _numberGeneratorService, _deserializeSpecific);
            IFiltersGroupDTO historyFiltersGroup = deserializeFiltersGroup.ParseFiltersGroup(historyLayer.Node, currentLayer);
            CheckFiltersGroupState((uint)currentLayer.ID, historyFiltersGroup, currentLayer.FiltersGroup);
            // The last argument tells SetLayerValues whether this is the first stored layer.
            _layerParserModel.SetLayerValues(historyLayer.Node, (Layer)currentLayer, layerHistoryPos == 0);
            if (!currentLayer.MaskState.Equals(historyLayer.MaskGuid)) {
                _layerParserModel.SetLayerMask(historyLayer.Node, currentLayer);
                // Queued so the caller refreshes this layer's mask preview.
                _updateMaskPreviewLayoutList.Add((uint)currentLayer.ID);
            }
        }

        private void CheckFiltersGroupState(uint layerID, IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup) {
            // The filter list is reconciled first; the group UUID is adjusted only afterwards.
            CheckFiltersListState(layerID, historyFiltersGroup.Filters.ToList(), currentFiltersGroup.Filters.ToList());
            CheckFiltersGroupValues(historyFiltersGroup, currentFiltersGroup);
        }

        /// <summary>
        /// Drops live filters the step no longer has. Then, for each stored filter, it finds its
        /// live counterpart (using the stored filter and its index) or adds one, and passes the
        /// stored index so the filter can be reordered.
        /// </summary>
        private void CheckFiltersListState(uint layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters) {
            if (historyFilters == null && currentFilters == null) {
                return;
            }
            _filtersGroupParserModel.DeleteWasteFilters(layerID, historyFilters, currentFilters);
            // After the removal step, a missing stored list leaves nothing to add.
            if (historyFilters == null) {
                return;
            }
            for (int i = 0; i < historyFilters.Count; i++) {
                IFilterDTO currentFilter = _filtersGroupParserModel.FindFilter(historyFilters[i], i, currentFilters);
                if (currentFilter == null) {
                    currentFilter = _filtersGroupParserModel.AddFilter(layerID, historyFilters[i]);
                }
                CheckFilterState(layerID, historyFilters[i], currentFilter, false, i);
            }
        }

        private void CheckFiltersGroupValues(IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup) {
            if (historyFiltersGroup.Uuid != currentFiltersGroup.Uuid) {
                _filtersGroupParserModel.SetFiltersGroupUuid(currentFiltersGroup, historyFiltersGroup.Uuid);
            }
        }

        /// <summary>
        /// Moves the filter so it lands where the stored one sits, using the filter currently at
        /// filterHistoryPos as the move target. Example: live list [A, B, C], currentFilter C at
        /// index 2, stored index 1 gives target B, and C is moved relative to B. filterHistoryPos
        /// must lie within the live list.
        /// </summary>
        private void CheckFilterPos(uint layerID, IFilterDTO currentFilter, int filterHistoryPos) {
            IList<IFilterDTO> filters = _layersManager.Layers.FirstOrDefault(y => y.ID == layerID).FiltersGroup.Filters;
            int currentPos = filters.IndexOf(currentFilter);
            uint targetFilterID = filters[filterHistoryPos].ID;
            if (currentPos != filterHistoryPos) {
                _layersManager.MoveFilter(layerID, currentFilter.ID, targetFilterID);
            }
        }

        /// <summary>
        /// An equal state ends the check early and also skips sub-filters, effects and mask.
        /// Otherwise the order is: position, sub-filters, each stored effect paired with the live
        /// effect of the same ParamName and EffectName (or null), mask, remaining values, and
        /// finally the live state set to the stored one so a repeat call returns at once.
        /// </summary>
        private void CheckFilterState(uint layerID, IFilterDTO historyFilter, IFilterDTO currentFilter, bool isSubFilter, int? filterHistoryPos = null) {
            if (currentFilter.State.Equals(historyFilter.State)) {
                return;
            }
            // Only top-level filters pass a position; sub-filters are paired purely by index.
            if (filterHistoryPos.HasValue) {
                CheckFilterPos(layerID, currentFilter, filterHistoryPos.Value);
            }
            CheckSubFilters(layerID, historyFilter.SubFilters, currentFilter.SubFilters);
            historyFilter.Effects.ToList().ForEach(x => {
                _filtersGroupParserModel.CheckEffectState(layerID, historyFilter.ID, x, currentFilter.Effects.FirstOrDefault(y => y.ParamName == x.ParamName && y.EffectName == x.EffectName));
            });
            CheckFilterMask(historyFilter, currentFilter);
            _filtersGroupParserModel.CheckFilterValues(layerID, historyFilter, currentFilter);
            ((FilterDTO)currentFilter).SetStateFromHistory(historyFilter.State);
        }

        /// <summary>
        /// Sub-filters are paired by index across the live list, so the stored list needs at least
        /// as many entries.
        /// </summary>
        private void CheckSubFilters(uint layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters) {
            if (currentFilters == null || historyFilters == null) {
                return;
            }
            for (int i = 0; i < currentFilters.Count; i++) {
                CheckFilterState(layerID, historyFilters[i], currentFilters[i], true);
            }
        }

        private void CheckFilterMask(IFilterDTO historyFilter, IFilterDTO currentFilter) {
            if (currentFilter.MaskState.Equals(historyFilter.MaskState)) {
                return;
            }
            // The stored mask bytes are loaded from the cache using the mask state as key.
            List<byte> mask = _cacheManager.GetMaskFromResources(historyFilter.MaskState);
            if (mask == null && currentFilter.Mask == null) {
                // When neither a stored nor a live mask exists, nothing is set or queued and the
                // mask state is left as it was.
                return;
            }
            _layersManager.SetMask(currentFilter, mask);
            // Filter IDs share this list with layer IDs.
            _updateMaskPreviewLayoutList.Add(currentFilter.ID);
            ((FilterDTO)currentFilter).SetMaskStateFromHistory(historyFilter.MaskState);
        }
    }
}
