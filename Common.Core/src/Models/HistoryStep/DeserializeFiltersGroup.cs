/*
 * Rebuilds a layer's filter group from one layer dictionary of a saved history step.
 * ParseFiltersGroup reads the "SubLayersStates" array and matches each entry by identifier to an
 * adjustment template from AppStorages.FiltersInfo. ParseDefaultFilter then copies the entry's
 * flags, mask key and state key onto a new FilterDTO. Each effect of the template is cloned and
 * filled from the entry's "EffectsArray" through converters and cache lookups, and nested
 * templates recurse through ParseSubFilters. Once the filters are built, the group is matched to a
 * workspace and the lens correction switches are copied into the layer's develop parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
    /// <summary>
    ///   Заполнение FiltersGroup
    /// </summary>
    internal class DeserializeFiltersGroup
    {
        /// <summary>
        /// The cache manager turns stored keys into file paths for hot-pixel and LUT data. The
        /// generator supplies a new ID for every filter created. The specific service maps stored
        /// filter identifiers to the application's filter enumeration.
        /// </summary>
        readonly ICacheManager _cacheManager;
        readonly INumberGeneratorService _numberGeneratorService;
        readonly IDeserializeSpecific _deserializeSpecific;

        /// <summary>
        ///   Конструктор
        /// </summary>
        /// <param name="cacheManager">Хранилище кэша</param>
        /// <param name="numberGeneratorService">Генератор уникальных идентификаторов</param>
        /// <param name="deserializeSpecific">Сервис для загрузки данных</param>
        internal DeserializeFiltersGroup(ICacheManager cacheManager, INumberGeneratorService numberGeneratorService, IDeserializeSpecific deserializeSpecific)
        {
            _cacheManager = cacheManager;
            _numberGeneratorService = numberGeneratorService;
            _deserializeSpecific = deserializeSpecific;
        }

        /// <summary>
        ///   Получить IFiltersGroupDTO из dictionaryNode
        /// </summary>
        /// <param name="node">plist элемент</param>
        /// <param name="layer"></param>
        /// <returns></returns>
        internal IFiltersGroupDTO ParseFiltersGroup(DictionaryNode node, ILayer layer)
        {
            // Amount starts from the layer, but the node's "EffectsAmount" replaces it further
            // down. The filters are parsed here because the workspace lookup below needs them.
            FiltersGroupDTO filtersGroup = new FiltersGroupDTO
            {
                Amount = layer.FiltersAmount,
                GroupIdentifier = "User",
                Filters = ParseFilters(node, layer),
                Uuid = node.GetValueStringNode("PresetUUID")
            };

            // Hidden filters are left out, so a workspace is recognized only by the filters the
            // user can see. When a match is found, both the group and the layer take its
            // identifier; otherwise the group stays "User".
            var visibleFilters = filtersGroup.Filters.Where(f => !f.IsHidden).ToList();
            var workspaceInfo = AppStorages.WorkspacesList.FindWorkspace(visibleFilters);
            if (workspaceInfo != null)
            {
                filtersGroup.GroupIdentifier = workspaceInfo.Identifier;
                (layer as Layer).SetWorkspaceId(workspaceInfo.Identifier);
            }

            // A missing "PresetUUID" gets a new random Guid, so every restored group has a
            // non-empty Uuid.
            if (string.IsNullOrEmpty(filtersGroup.Uuid))
            {
                filtersGroup.Uuid = Guid.NewGuid().ToString();
            }

            filtersGroup.Amount = node.GetValueRealNode("EffectsAmount");

            // Runs last because it reads the lens distortion filter from the finished Filters
            // list.
            SetLayerDevelopParameters(layer, filtersGroup);

            return filtersGroup;
        }

        /// <summary>
        ///   Метод, получающий состояние маски из истории и устанавливающий его в фильтр
        /// </summary>
        protected void SetFilterMaskState(DictionaryNode node, FilterDTO filter)
        {
            // The stored mask name must be a file name whose stem parses as a Guid key. An empty
            // name, or a stem that is not a Guid, leaves the filter without restored mask state.
            string fileName  = node.GetValueStringNode("HistoryMaskName");
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            if (Guid.TryParse(Path.GetFileNameWithoutExtension(fileName), out var key))
            {
                filter.SetMaskStateFromHistory(key);
            }    
        }

        /// <summary>
        ///   Обходим путем вызова ParseFilter
        /// </summary>
        private List<IFilterDTO> ParseFilters(DictionaryNode rootNode, ILayer layer)
        {
            var dictFilters = new List<IFilterDTO>();

            // The same "SubLayersStates" key holds the top-level filters here and the nested
            // filters inside each filter node (see ParseSubFilters). A missing array gives an
            // empty list. Entries that ParseFilter rejects are dropped, so the list can be shorter
            // than the array.
            ArrayNode filtersArray = rootNode.GetArrayNode("SubLayersStates");
            if (filtersArray != null)
            {
                foreach (PNode filterNode in filtersArray)
                {
                    IFilterDTO filter = ParseFilter(filterNode as DictionaryNode, layer);

                    if (filter != null)
                    {
                        dictFilters.Add(filter);
                    }
                }
            }

            return dictFilters;
        }

        /// <summary>
        ///   Получаем значения конкретного фильтра
        /// </summary>
        private IFilterDTO ParseFilter(DictionaryNode filterNode, ILayer layer)
        {
            string filterIdentifier = filterNode.GetValueStringNode("LayerIdentifier");

            if (string.IsNullOrEmpty(filterIdentifier))
            {
                return null;
            }

            // The stored identifier is translated to the document's filter enumeration and then
            // back to the name used as the key in the filter catalogue. A name the catalogue does
            // not know makes this entry return null, and the entry is skipped.
            var documentFilterIdentifier = _deserializeSpecific.DeserializeFilterIdentifier(filterIdentifier);
            filterIdentifier = FilterNamesCollection.ToString(documentFilterIdentifier);

            AdjustmentLayerInfo filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(filterIdentifier);
            if (filterInfo == null)
            {
                return null;
            }

            return ParseDefaultFilter(filterInfo, filterNode, layer);
        }

        /// <summary>
        ///   Создание фильтра
        /// </summary>
        private IFilterDTO ParseDefaultFilter(AdjustmentLayerInfo filterInfo, DictionaryNode filterNode, ILayer layer)
        {
            // Every restored filter gets a new ID from the generator instead of one read from the
            // file. The Guid stored under "Identifier" is applied separately below.
            FilterDTO filter = new FilterDTO(filterInfo.FilterType, filterInfo.Name, _numberGeneratorService.GetNextID(), 0, false, 0);
            SetFilterValues(filterNode, filter);
            SetFilterMaskState(filterNode, filter);

            List<IEffectDTO> effectsList = new List<IEffectDTO>();
            ArrayNode paramsArray = filterNode.GetArrayNode("EffectsArray");
            // The effect list comes from the template, filtered by the layer's type and raw flag,
            // not from the file. Effects absent from the file still appear with their defaults,
            // and effects that exist only in the file are ignored. Each effect is matched by its
            // EffectName against "Identifier" in "EffectsArray", and its values are then read from
            // "Parameters" under its ParamName.
            foreach (EffectDTO effectInfo in filterInfo.GetEffects(layer.LayerType, layer.IsRaw).Cast<EffectDTO>().ToList())
            {
                DictionaryNode paramNode = null;
                DictionaryNode selectNode = paramsArray.SelectNodeFromArray("Identifier", effectInfo.EffectName);
                if (selectNode != null)
                {
                    paramNode = selectNode.GetDictionaryNode("Parameters").GetDictionaryNode(effectInfo.ParamName);
                }
                effectsList.Add(ParseEffect(effectInfo, paramNode, layer));
            }

            // Gets null when the template has no children or the node has no nested states.
            filter.SubFilters = ParseSubFilters(filterInfo.Child, filterNode, layer);
            filter.Effects = effectsList;

            // A Guid under "Identifier" that parses links the filter to its saved state; any other
            // value is ignored.
            if (Guid.TryParse(filterNode.GetValueStringNode("Identifier"), out Guid guid))
            {
                filter.SetStateFromHistory(guid);
            }

            return filter;
        }

        /// <summary>
        ///   Создать коллекцию вложенных фильтров (только для тех, которые являются вложенными)
        /// </summary>
        /// <param name="subFilters">Коллекция вложенных фильтров в родительском фильтре</param>
        /// <param name="nodeFilter">DictionaryNode родительского фильтра</param>
        /// <param name="layer"></param>
        /// <returns></returns>
        private List<IFilterDTO> ParseSubFilters(List<AdjustmentLayerInfo> subFilters, DictionaryNode nodeFilter, ILayer layer)
        {
            var filters = new List<IFilterDTO>();
            ArrayNode nodeSubFilters = nodeFilter.GetArrayNode("SubLayersStates");
            // Returns null rather than an empty list, and SetLayerDevelopParameters checks for
            // that null.
            if (subFilters == null || nodeSubFilters == null || nodeSubFilters.Count == 0)
            {
                return null;
            }

            // Builds one sub-filter per template child, in template order, each matched to its
            // nested state through "LayerIdentifier"; a child without one keeps its defaults.
            foreach (var subFilter in subFilters)
            {
                var selectNode = nodeSubFilters.SelectNodeFromArray("LayerIdentifier", subFilter.Identifier)
                    ?? new DictionaryNode { { "EffectsArray", new ArrayNode() } };
                filters.Add(ParseDefaultFilter(subFilter, selectNode, layer));
            }

            return filters;
        }

        /// <summary>
        ///   Установка значений параметрам фильтра. Сравниваются узлы, определяется узел, соответствующий полю, и задается
        ///   значение.
        /// </summary>
        private void SetFilterValues(DictionaryNode filterNode, FilterDTO filter)
        {
            // Only the keys listed below change the filter. Unknown or absent keys leave the
            // constructor values in place.
            foreach (var VARIABLE in filterNode)
            {
                switch (VARIABLE.Key)
                {
                    case "Name":
                        if ((VARIABLE.Value as StringNode).Value != filter.Name) { }
                        break;
                    case "Enabled":
                        bool isEnabled = (VARIABLE.Value as BooleanNode).Value;
                        // The two checks always leave LayerEnabled as either Enabled or Disabled.
                        // True sets Enabled, and false sets Disabled unless it already is. For
                        // example, a filter in any third state with "Enabled" false ends up
                        // Disabled.
                        if (isEnabled && filter.LayerEnabled != LayerEnabledEnum.Enabled)
                        {
                            filter.LayerEnabled = LayerEnabledEnum.Enabled;
                        }

                        if (isEnabled || filter.LayerEnabled == LayerEnabledEnum.Disabled)
                            break;
                        filter.LayerEnabled = LayerEnabledEnum.Disabled;
                        break;
                    case "Hidden":
                        bool isHidden = (VARIABLE.Value as BooleanNode).Value;
                        filter.SetIsHiddenFilter(isHidden);
                        break;
                    case "Amount":
                        double opacaty = (VARIABLE.Value as RealNode).Value;
                        filter.Opacity = opacaty;
                        break;
                    case "BlendModeIdentifier":
                        // A blend mode name that does not parse as BlendModeEnum keeps the current
                        // mode.
                        var isBlenModeParse = Enum.TryParse<BlendModeEnum>((VARIABLE.Value as StringNode).Value, out BlendModeEnum blendMode);
                        if (!isBlenModeParse)
                            break;
                        filter.BlendMode = blendMode;
                        break;
                    case "BlendModeModified":
                        var isBlendModeChanged = (VARIABLE.Value as BooleanNode).Value;
                        filter.IsBlendModeChanged = isBlendModeChanged;
                        break;
                }
            }
        }


        /// <summary>
        ///   Параметры того-же самого фильтра, но извлеченные через IEffectValue (получение параметров из plist файла)
        /// </summary>
        private IEffectDTO ParseEffect(EffectDTO effectDTO, DictionaryNode parameterNode, ILayer layer)
        {
            // On a raw photo layer, Temperature and Tint are wrapped in NormalizedEffectDTO so a
            // normalized value is kept next to the model value. All other effects are plain
            // clones, and the template itself is never changed.
            EffectDTO currentEffect = layer.IsRaw && layer.LayerType == LayerTypeEnum.Photo 
                                      && (effectDTO.ParamName == "Temperature" 
                                        || effectDTO.ParamName == "Tint" )
                                          
                ? new NormalizedEffectDTO((EffectDTO)effectDTO.Clone())
                : (EffectDTO)effectDTO.Clone();

            OptionalDataTypes optionalDataType = currentEffect.OptionalDataType;

            if (parameterNode != null)
            {
                // Задать основные свойства параметру, прочитанному из файла
                optionalDataType = (OptionalDataTypes)parameterNode.GetValueLongNode("OptionalDataType");
            }

            // When the file's OptionalDataType differs from the template's, none of the stored
            // data is read and the clone keeps the template defaults. Without a parameter node the
            // types match, and each step below falls back to its default.
            if (optionalDataType != currentEffect.OptionalDataType)
            {
                return currentEffect;
            }

            // The value is converted through the template effectDTO, because the converters are
            // copied onto currentEffect only further down.
            currentEffect.Value = ParseValue(parameterNode, effectDTO);

            // Применяем значения NormalizedEffectDTO
            if (currentEffect is NormalizedEffectDTO nEffectDTO)
            {
                // A new NormalizedEffectDTO is built from the template only to supply its
                // converter to the null check.
                nEffectDTO.NormalizedValue = ParseNormalizedValue(parameterNode, new NormalizedEffectDTO(effectDTO));
            }
            
            currentEffect.OptionalData = ParseOptionalData(currentEffect.OptionalDataType, parameterNode, effectDTO.OptionalData);
            currentEffect.OptionalDataInfo = ParseOptionalDataInfo(currentEffect.OptionalDataType, parameterNode);

            // Converters are carried over from the template so the restored effect converts the
            // same way.
            currentEffect.ConverterToMipl = effectDTO.ConverterToMipl;
            currentEffect.ConverterToModel = effectDTO.ConverterToModel;

            return currentEffect;
        }

        private double ParseNormalizedValue(DictionaryNode parameterNode, NormalizedEffectDTO effectDTO)
        {
            // NaN marks that no normalized value was stored, both when the node is missing and
            // when the effect has no model converter.
            if (parameterNode == null || effectDTO.ConverterToModel == null)
            {
                return Double.NaN;
            }


            double normalizedValue = Double.NaN;

            var parameterNormalizedValue = parameterNode.GetValue("NormalizedValue");

            if (parameterNormalizedValue != null)
            {
                normalizedValue = parameterNormalizedValue.GetValueOrDefault();
            }

            return normalizedValue;
        }

        private double ParseValue(DictionaryNode parameterNode, EffectDTO effectDTO)
        {
            // Without a node or a converter, the template default is used. Otherwise the stored
            // "Value" is narrowed to float and passed through ConverterToModel.
            if (parameterNode == null || effectDTO.ConverterToModel == null)
            {
                return effectDTO.Default;
            }

            double tempValue = parameterNode.GetValueRealNode("Value");

            tempValue = effectDTO.ConverterToModel((float)tempValue, effectDTO);
            return tempValue;
        }

        private object ParseOptionalDataInfo(OptionalDataTypes optionalDataType, DictionaryNode parameterNode)
        {
            if (parameterNode == null)
            {
                return null;
            }

            // Only LUT textures carry extra info: the original file name stored under
            // "MPParameterOptionalDataOrigFileNameKey". Every other type gives null.
            switch (optionalDataType)
            {
                case OptionalDataTypes.LutTexture:
                    DictionaryNode diction = parameterNode.GetDictionaryNode("OptionalData");
                    if (diction != null)
                    {
                        return diction.GetValueStringNode("MPParameterOptionalDataOrigFileNameKey");
                    }

                    break;
            }

            return null;
        }


        private object ParseOptionalData(OptionalDataTypes optionalDataType, DictionaryNode parameterNode,
            object miplOptionalData)
        {
            // Without a node, or when the expected entry is missing or empty, the template's
            // optional data is kept.
            if (parameterNode == null)
            {
                return miplOptionalData;
            }


            switch (optionalDataType)
            {
                // Vignette shape data is read as a list of reals. Hot pixels and LUT textures are
                // stored as cache keys, which the cache manager turns into file paths.
                case OptionalDataTypes.VignetteShape:
                    var arrayNode = parameterNode.GetArrayNode("OptionalData");
                    if (arrayNode != null)
                    {
                        return arrayNode.GetListRealNode("OptionalData");
                    }

                    break;
                case OptionalDataTypes.HotPixels:
                    string pathFile = parameterNode.GetValueStringNode("OptionalData");
                    if (!string.IsNullOrEmpty(pathFile))
                    {
                        return _cacheManager.GetPathFileByKey(pathFile);
                    }
                    break;
                case OptionalDataTypes.LutTexture:
                    DictionaryNode diction = parameterNode.GetDictionaryNode("OptionalData");
                    if (diction != null)
                    {
                        string fileName = diction.GetValueStringNode("MPParameterOptionalDataPathKey");
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            return _cacheManager.GetPathFileByKey(fileName);
                        }
                    }

                    break;
            }

            return miplOptionalData;
        }

        /// <summary>
        /// Применяем параметры проявки эксперта для базового слоя
        /// </summary>
        private void SetLayerDevelopParameters(ILayer layer, FiltersGroupDTO filtersGroup)
        {
            // Looks in the lens distortion expert filter's sub-filters for three switches and
            // copies each one found into the layer's develop parameters. A switch that is not
            // found leaves its develop parameter unchanged.
            var distortionFilter = filtersGroup.Filters?.FirstOrDefault(x => x.FilterType == Common.Infrastructure.Enums.Filters.LensDistortionExpertCorrections);
            IEffectDTO effectAutoLensCorrectionOn = null;
            IEffectDTO effectChromaticAberrationOn = null;
            IEffectDTO effectDefringeOn = null;
            if (distortionFilter != null && distortionFilter.SubFilters != null)
            {
                // Each pass overwrites all three variables. The values therefore come from the
                // first sub-filter that holds all three, or otherwise from the last sub-filter
                // examined.
                foreach (var filter in distortionFilter.SubFilters)
                {
                    effectAutoLensCorrectionOn = filter.Effects.FirstOrDefault(y => y.ParamName == "AutoLensCorrectionOn");
                    effectChromaticAberrationOn = filter.Effects.FirstOrDefault(y => y.ParamName == "ChromaticAberrationOn");
                    effectDefringeOn = filter.Effects.FirstOrDefault(y => y.ParamName == "DefringeOn");

                    if (effectAutoLensCorrectionOn != null && effectChromaticAberrationOn != null &&
                        effectDefringeOn != null)
                    {
                        break;
                    }
                }

                if (effectAutoLensCorrectionOn != null)
                {
                    layer.DevelopParameters.FixLensDistortion = effectAutoLensCorrectionOn.Value;
                }

                if (effectChromaticAberrationOn != null)
                {
                    layer.DevelopParameters.RemoveChromaticAberration = effectChromaticAberrationOn.Value;
                }

                if (effectDefringeOn != null)
                {
                    layer.DevelopParameters.Defringe = effectDefringeOn.Value;
                }
            }
        }
    }
}
