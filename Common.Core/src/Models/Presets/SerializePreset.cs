/*
 * Turns one filter preset into a property-list dictionary and copies every texture file it
 * references into a resources folder under the user directory. Serialize walks the preset's
 * filters. Each filter groups its effects by effect name and writes only changed parameters.
 * Parameters that carry a texture path call SaveTexture. SaveTexture fills ListResources as it
 * copies, and Serialize builds the CachedResources dictionary from that list only after all
 * filters are written, so the map from source paths to local copies covers every file copied in
 * this call. ListResources is created once per instance and is never cleared.
 */
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common.Core.Models.Presets
{
    public class SerializePreset
    {
        /// <summary>
        /// Root under which the resources folder is created, so copies land in this directory plus
        /// resources.
        /// </summary>
        private readonly string _pathToUserDirectory;
        private readonly IFiltersGroupDTO _preset;
        private readonly int _priority;

        /// <summary>
        /// Pairs of (source path as given, local path such as /resources/&lt;guid&gt;.png) that
        /// SaveTexture adds while filters are serialized and SerializeCachedResources reads
        /// afterwards.
        /// </summary>
        public List<Tuple<string, string>> ListResources { get; private set; }

        public SerializePreset(IFiltersGroupDTO preset, int priority, string pathToUserDirectory)
        {
            _preset = preset;
            _priority = priority;
            _pathToUserDirectory = pathToUserDirectory;
            Init();
        }

        public DictionaryNode Serialize()
        {
            // The filter array is built before the dictionary below because serializing filters is
            // what copies textures into ListResources; reading CachedResources first would give an
            // empty map.
            ArrayNode filterList = new ArrayNode();
            _preset.Filters.ToList().ForEach(filter =>
            {
                var filterNode = SerializeFilterByType(filter);
                if (filterNode != null)
                    filterList.Add(filterNode);
            });
            // The preset must also implement IFiltersGroupMIPL for the group identifier and uuid
            // casts; otherwise an InvalidCastException is thrown here.
            return new DictionaryNode
            {
                {"AdjustmentLayers",            filterList},
                {"Name",                        new StringNode(_preset.Name)},
                {"CachedResources",             SerializeCachedResources()},
                {"group_identifier",            new StringNode(((IFiltersGroupMIPL)_preset).GroupIdentifier)},
                {"priority",                    new IntegerNode(_priority)},
                {"uuid",                        new StringNode(((IFiltersGroupMIPL)_preset).Uuid)}
            };
        }

        #region private

        private void Init()
        {
            ListResources = new List<Tuple<string, string>>();
        }

        /// <summary>
        /// Сериализация кешированных ресурсов (предпросмотров, иконок)
        /// </summary>
        private DictionaryNode SerializeCachedResources()
        {
            // Each pair becomes one entry keyed by the source path with the local path as a string
            // value, e.g. C:\tex\a.png -> /resources/<guid>.png.
            var dictionary = new DictionaryNode();
            ListResources.ForEach(x => dictionary[x.Item1] = new StringNode(x.Item2));
            return dictionary;
        }

        /// <summary>
        /// Выгрузка разных видов эффектов
        /// </summary>
        private DictionaryNode SerializeFilterByType(IFilterDTO filter)
        {
            // Hidden filters and LayerAdjustments filters are dropped only at the top level;
            // sublayers go straight to SerializeFilterDefault without these checks.
            if (filter.IsHidden) return null;
            if (filter.FilterType == Common.Infrastructure.Enums.Filters.LayerAdjustments) return null;
            return SerializeFilterDefault(filter);
        }

        public DictionaryNode SerializeSubFilters(IFilterDTO filter)
        {
            // With no sublayer list the caller adds no Sublayers key; an empty list still yields a
            // Sublayers entry holding an empty AdjustmentLayers array.
            if (filter.SubFilters == null)
                return null;
            ArrayNode subArray = new ArrayNode();

            foreach (IFilterDTO subFilter in filter.SubFilters)
            {
                subArray.Add(SerializeFilterDefault(subFilter));
            }

            return new DictionaryNode()
            {
                {"AdjustmentLayers",            subArray}
            };
        }

        /// <summary>
        /// Выгрузка эффектов по умолчанию (не адаптивное выделение)
        /// </summary>
        private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
        {
            var effectArrayNode = new ArrayNode();
            // Effects with the same EffectName collapse into one effect node, e.g. three
            // parameters of one effect become a single entry whose Parameters holds all three;
            // every effect must implement IEffectMIPL for the grouping key.
            filter
                .Effects
                .GroupBy(x => ((IEffectMIPL)x).EffectName)
                .Select(o => SerializeEffects(o, filter.ID))
                .ToList()
                .ForEach(item => { effectArrayNode.Add(item); });

            // Goes back through SerializeFilterDefault for each sublayer, so sublayers of any
            // depth are written.
            DictionaryNode subFilters = SerializeSubFilters(filter);

            // LUT filters are written under the CKF identifier; every other filter type uses its
            // own name.
            string filterName = filter.FilterType == Common.Infrastructure.Enums.Filters.LUT
                ? FilterNamesCollection.ToString(Common.Infrastructure.Enums.Filters.CKF)
                : FilterNamesCollection.ToString(filter.FilterType);

            var result = new DictionaryNode
            {
                { "BlendModeIdentifier",  new StringNode(filter.BlendMode.ToString())},
                { "Effects",              effectArrayNode},
                { "Identifier",           new StringNode(filterName)},
                { "Enabled",              new BooleanNode(filter.LayerEnabled == LayerEnabledEnum.On)}
            };
            if (subFilters != null)
                result.Add(new KeyValuePair<string, PNode>("Sublayers", subFilters));
            return result;
        }

        /// <summary>
        /// Выгрузка одного эффекта
        /// </summary>
        private DictionaryNode SerializeEffects(IGrouping<string, IEffectDTO> effects, uint filterID)
        {
            string effectName = effects.Key;
            // Raw-specific effect names are written under their non-raw names, so raw and non-raw
            // edits of the same effect share one identifier in the output.
            if (effectName == "MIPLRawWhiteBalanceEffect")
                effectName = "MIPLWhiteBalanceEffect";
            if (effectName == "MIPLRawDevelopCommonEffectID")
                effectName = "MIPLDevelopCommonEffectID";
            if (effectName == "MIPLRawWhiteBalanceEffect")
                effectName = "MIPLWhiteBalanceEffect";

            return new DictionaryNode()
            {
                { "Identifier",           new StringNode(effectName)},
                { "Parameters",           SerializeParameter(effects, filterID) },
            };
        }

        /// <summary>
        /// Выгрузка параметров эффекта
        /// </summary>
        private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters, uint filterID)
        {
            var parametrsDictionaryNode = new DictionaryNode();
            foreach (IEffectDTO param in parameters)
            {
                // Unchanged parameters are left out, so an effect with no changes is still listed
                // but with an empty Parameters dictionary.
                if (!IsEffectChanged(param))
                    continue;
                IEffectMIPL effectMIPL = (IEffectMIPL)param;
                double value = 0;
                // Non-linear raw parameters are written from the stored Value; all others use
                // GetValue on the effect object.
                if (param.IsNonLinearForRaw)
                {
                    value = param.Value;
                }
                else
                {
                    value = effectMIPL.GetValue();
                }
                parametrsDictionaryNode.Add(
                   param.ParamName,
                   SerializeParamValue(value, param.OptionalDataType, effectMIPL.OptionalData, param.OptionalDataInfo, filterID)
                   );
            }
            return parametrsDictionaryNode;
        }

        /// <summary>
        /// Casts to the concrete EffectDTO, so any other IEffectDTO implementation throws here.
        /// </summary>
        private bool IsEffectChanged(IEffectDTO param)
        {
            EffectDTO dto = (EffectDTO)param;
            return dto.IsEffectChanged();
        }

        /// <summary>
        /// Выгрузка значения параметра на основе типа
        /// </summary>
        private DictionaryNode SerializeParamValue(double value, OptionalDataTypes optionalDataType, object optionalData, object optionalDataInfo, uint filterID)
        {
            // Every case writes the type as an integer and the value as a real; the cases differ
            // only in how OptionalData is written, and the default case writes no OptionalData.
            switch (optionalDataType)
            {
                case OptionalDataTypes.NameString:
                    var result = new DictionaryNode() {
                        { "OptionalData",       SerializeNamedStringParameter(optionalData, optionalDataInfo, filterID) },
                        { "OptionalDataType",   new IntegerNode((int)optionalDataType) },
                        { "Value",              new RealNode(value) }
                    };
                    return result;

                // Texture parameters also copy the texture's thumbnail next to the copied texture.
                case OptionalDataTypes.Texture:
                    var _result = new DictionaryNode() {
                        { "OptionalData",       new StringNode(SaveTexture(optionalData, filterID, true)) },
                        { "OptionalDataType",   new IntegerNode((int)optionalDataType) },
                        { "Value",              new RealNode(value) }
                    };
                    return _result;

                // Curve points are written as an array of reals.
                case OptionalDataTypes.CurveMap:
                    var _result_2 = new DictionaryNode() {
                        { "OptionalData",       GetArrayNodeFromArrayReal(optionalData) },
                        { "OptionalDataType",   new IntegerNode((int)optionalDataType) },
                        { "Value",              new RealNode(value) }
                     };
                    return _result_2;

                default:
                    var result_ = new DictionaryNode() {
                     {"OptionalDataType",   new IntegerNode((int)optionalDataType)},
                     {"Value",              new RealNode(value)}
                    };
                    return result_;
            }
        }

        private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo, uint filterID)
        {
            // Null or non-string info becomes an empty file name; the path key is empty when there
            // is no data or when the copy fails.
            string optionalDataOrigFileNameKey = optionalDataInfo as string ?? string.Empty;
            string optionalDataPathKey = optionalData == null ? string.Empty : SaveTexture(optionalData, filterID);

            var result = new DictionaryNode()
            {
                { "MPParameterOptionalDataOrigFileNameKey", new StringNode(optionalDataOrigFileNameKey)},
                { "MPParameterOptionalDataPathKey",         new StringNode(optionalDataPathKey)}
            };

            return result;
        }

        private string SaveTexture(object optionalData, uint filterID, bool isSaveTumb = false)
        {
            // Only non-empty string data is treated as a file path; anything else returns an empty
            // string and copies nothing.
            if (!(optionalData is string))
                return string.Empty;

            string textureFilePath = optionalData as string;

            if (string.IsNullOrEmpty(textureFilePath))
                return string.Empty;

            const string dirName = "resources";
            string resourcesDirPath = Path.Combine(_pathToUserDirectory, dirName);

            try
            {
                // A fresh GUID names each copy, so saving the same source twice gives two separate
                // files, e.g. a.png -> resources\<guid>.png.
                Guid resourceGuid = Guid.NewGuid();

                string _localResourcesPath = dirName + @"\" + resourceGuid.ToString() + Path.GetExtension(textureFilePath);

                string _localResourcesPreviewPath = dirName + @"\" + resourceGuid.ToString() + Common.Core.Containers.Models.FiltersPreviewCollection.FileExtension;

                // Directory.CreateDirectory does nothing when the folder already exists, so it
                // runs on every call.
                Directory.CreateDirectory(resourcesDirPath);
                string newFilePath = Path.Combine(resourcesDirPath, resourceGuid.ToString() + Path.GetExtension(textureFilePath));
                string newPreviewPath = Path.Combine(resourcesDirPath, resourceGuid.ToString() + Common.Core.Containers.Models.FiltersPreviewCollection.FileExtension);

                // File.Copy without overwrite throws if the target exists; that, a missing source,
                // or any other failure is turned into an empty result by the catch below.
                File.Copy(textureFilePath, newFilePath);

                // The entry is recorded only after the copy succeeds; the key is the source path
                // as given and the value is the local path with forward slashes.
                ListResources.Add(new Tuple<string, string>(textureFilePath, "/" + _localResourcesPath.Replace(@"\", "/")));

                // The thumbnail is taken from FiltersPreviewCollection's expanded name for the
                // source and saved as the GUID plus the preview extension. If this copy fails, the
                // texture entry added above stays in ListResources but the method still returns an
                // empty string.
                if (isSaveTumb)
                {
                    File.Copy(Common.Core.Containers.AppStorages.FiltersPreviewCollection.GetFileNameExpanded(textureFilePath), newPreviewPath);
                    ListResources.Add(new Tuple<string, string>(newPreviewPath, "/" + _localResourcesPreviewPath.Replace(@"\", "/")));
                }
                // The source path is what gets written as OptionalData; CachedResources maps that
                // path to the local copy.
                return textureFilePath;
            }
            catch
            {
                return string.Empty;
            }
        }

        private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
        {
            ArrayNode arrayNode = new ArrayNode();
            
              // Only a List<float> is read; any other type, including a float array or null, gives
              // an empty array.
              List<float> list = arrayReal as List<float>;
                if (list == null)
                    return arrayNode;

                foreach (float value in list)
                {
                    arrayNode.Add(new RealNode(value));
                }
            return arrayNode;
        }
    }
  #endregion
}
