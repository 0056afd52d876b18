/*
 * Brings the filters of a layer back in line with a saved history state by comparing history and
 * current filter DTOs and pushing the differences through the history layers manager. Filters are
 * paired first by equal State and, failing that, by same position and filter type; current filters
 * with no partner are removed. For paired filters, opacity, enabled flag, blend mode and hidden
 * flag are copied from history, and effect values and optional data are copied per parameter. The
 * manager passed to the constructor performs every layer change except the hidden flag and the
 * group uuid, which are written straight onto the DTOs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Storages;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.History
{
    /// <summary>
    /// Model for parsing filter groups
    /// </summary>
    class FiltersGroupParserModel
    {
        /// <summary>
        /// Layer manager of history
        /// </summary>
        private readonly IHistoryLayersManager _layersManager;

        /// <summary>
        ///  constructor
        /// </summary>
        public FiltersGroupParserModel(IHistoryLayersManager layersManager)
        {
            _layersManager = layersManager;
        }

        /// <summary>
        /// Deletes waste filter layers
        /// </summary>
        /// <param name="layerID">layerId</param>
        /// <param name="historyFilters">history filters</param>
        /// <param name="currentFilters">current filters</param>
        public void DeleteWasteFilters(UInt32 layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters)
        {
            // A null current list removes nothing, while a null history list makes FindFilter
            // return null for every filter, so all current filters are removed.
            if (currentFilters == null)
            {
                return;
            }

            for (int i = 0; i < currentFilters.Count; i++)
            {
                // For example, take current filters A at index 0 and B at index 1, and history
                // filters A and C, with no matching State. A pairs with history index 0 by type. B
                // meets C at index 1, fails the type check and is removed.
                var filter = FindFilter(currentFilters[i], i, historyFilters);

                if (filter == null)
                {
                    DeleteFilter(layerID, currentFilters[i]);
                }
            }
        }

        /// <summary>
        /// Deletes filter
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="filter">filter info</param>
        private void DeleteFilter(UInt32 layerID, IFilterDTO filter)
        {
            _layersManager.RemoveFilter(layerID, filter.ID);
        }

        /// <summary>
        /// Find filter with same state parameter
        /// </summary>
        /// <param name="searchFilter">reference fitter</param>
        /// <param name="searchFilterIndex">reference filter index</param>
        public IFilterDTO FindFilter(IFilterDTO searchFilter, int searchFilterIndex, List<IFilterDTO> listFilters)
        {
            if (listFilters == null)
            {
                return null;
            }

            // State equality wins over position: the first filter anywhere in the list with the
            // same State is returned.
            var result = listFilters.FirstOrDefault(y => y.State == searchFilter.State);

            // The positional fallback needs the index to be inside the list and the filter types
            // to match; otherwise the result stays null.
            if (result == null && searchFilterIndex < listFilters.Count && searchFilter.FilterType == listFilters[searchFilterIndex].FilterType)
            {
                result = listFilters[searchFilterIndex];
            }

            return result;
        }

        /// <summary>
        /// Checks effect state
        /// </summary>
        /// <param name="layerID"> layer id</param>
        /// <param name="filterID">filter id</param>
        /// <param name="historyEffectDTO">history effect dto</param>
        /// <param name="currentEffectDTO">current effect dto</param>
        public void CheckEffectState(UInt32 layerID, UInt32 filterID, IEffectDTO historyEffectDTO,
            IEffectDTO currentEffectDTO)
        {

            // Both DTOs are required; a missing one throws instead of skipping the parameter.
            if (historyEffectDTO == null || currentEffectDTO == null)
            {
                throw new Exception("Error in history: Check Effect State");
            }

            // Values are compared with Equals, so only a differing value is written back.
            if (!currentEffectDTO.Value.Equals(historyEffectDTO.Value))
            {
                _layersManager.SetEffectParameter(currentEffectDTO, historyEffectDTO);
            }

            // Optional data and its info are copied whenever the history parameter has any, even
            // if the value already matched.
            if (historyEffectDTO.OptionalDataType != OptionalDataTypes.None)
            {
                _layersManager.SetParameterOptionalData(currentEffectDTO, historyEffectDTO.OptionalData);
                _layersManager.SetParameterOptionalDataInfo(currentEffectDTO, historyEffectDTO.OptionalDataInfo);
            }
        }

        /// <summary>
        ///  Check filter values(opacity, enable/disable, blend mode) 
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="historyFilter">history filter</param>
        /// <param name="currentFilter">current filter</param>
        public void CheckFilterValues(UInt32 layerID,
            IFilterDTO historyFilter, IFilterDTO currentFilter)
        {
            if (currentFilter.Opacity != historyFilter.Opacity)
            {
                _layersManager.SetFilterOpacity(layerID, currentFilter.ID, historyFilter.Opacity);
            }

            if (currentFilter.LayerEnabled != historyFilter.LayerEnabled)
            {
                // Active maps to enabled; every other LayerEnabled value disables the filter.
                if (historyFilter.LayerEnabled == LayerEnabledEnum.Active)
                {
                    _layersManager.SetFilterEnabled(layerID, currentFilter.ID, true);
                }
                else
                {
                    _layersManager.SetFilterEnabled(layerID, currentFilter.ID, false);
                }
            }

            if (historyFilter.BlendMode != currentFilter.BlendMode)
            {
                _layersManager.SetFilterBlendMode(layerID, currentFilter.ID, historyFilter.BlendMode);
            }

            // The hidden flag is set on the DTO itself rather than through the layers manager,
            // which requires the concrete FilterDTO type.
            if (historyFilter.IsHidden != currentFilter.IsHidden)
            {
                ((FilterDTO)currentFilter).SetIsHiddenFilter(historyFilter.IsHidden);
            }
        }


        /// <summary>
        /// Add filter
        /// </summary>
        /// <param name="layerID">layer id</param>
        /// <param name="historyFilter">select filter info</param>
        public IFilterDTO AddFilter(UInt32 layerID, IFilterDTO historyFilter)
        {
            // The manager creates the filter by the name derived from the history filter's type,
            // using the history DTO for its settings, and its result is returned as the new
            // current filter.
            return _layersManager.AddFilter(layerID, FilterNamesCollection.ToFiltersName(historyFilter.FilterType), historyFilter);
        }

        /// <summary>
        /// sets filter group uuid
        /// </summary>
        /// <param name="filtersGroup">filter group</param>
        /// <param name="uuid">uuid</param>
        public void SetFiltersGroupUuid(IFiltersGroupDTO filtersGroup, String uuid)
        {
            ((FiltersGroupDTO)filtersGroup).Uuid = uuid;
        }
    }
}
