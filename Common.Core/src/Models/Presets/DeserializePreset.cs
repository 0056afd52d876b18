/*
 * Reads a preset property list back into a filter group: the reverse of SerializePreset. Each
 * filter entry is matched by its identifier to the filter catalogue, which gives the filter's
 * type, name and default effects; the entry's stored parameters then replace the defaults of the
 * effects they name (SerializePreset stores only changed parameters, under the effect name with
 * raw effect names written as their plain ones). Stored values are in the engine's units, as
 * SerializePreset writes them, and are turned back into model values. Texture paths stored in a
 * parameter are replaced by the preset's own copies that CachedResources lists, which sit under
 * the preset's folder. Entries the catalogue does not know are left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet.Nodes;

namespace Common.Core.Models.Presets
{
    internal static class DeserializePreset
    {
        /// <summary>
        /// Null for a null node. The name is presetName, or the stored name when presetName is
        /// empty; a preset without a uuid gets a new one, and one without a priority the common
        /// priority. The amount starts at full strength.
        /// </summary>
        internal static IFiltersGroupDTO GetPreset(DictionaryNode node, string path, string presetName, int idGroup)
        {
            if (node == null)
            {
                return null;
            }

            var uuid = node.GetValueStringNode("uuid");
            var resources = node.GetDictionaryNode("CachedResources");
            var preset = new FiltersGroupDTO
            {
                Name = string.IsNullOrEmpty(presetName) ? node.GetValueStringNode("Name") : presetName,
                IdGroup = idGroup,
                Amount = 1.0,
                Uuid = string.IsNullOrEmpty(uuid) ? Guid.NewGuid().ToString() : uuid,
                GroupIdentifier = node.GetValueStringNode("group_identifier"),
                Priority = (byte)(node.GetValue("priority") ?? (double)PriorityEnum.CommonPriority),
                Filters = ParseFilters(node.GetArrayNode("AdjustmentLayers"), path, resources)
            };

            return preset;
        }

        private static List<IFilterDTO> ParseFilters(ArrayNode filtersNode, string path, DictionaryNode resources)
        {
            var filters = new List<IFilterDTO>();
            if (filtersNode == null)
            {
                return filters;
            }

            foreach (var filterNode in filtersNode.OfType<DictionaryNode>())
            {
                var filter = ParseFilter(filterNode, path, resources);
                if (filter != null)
                {
                    filters.Add(filter);
                }
            }

            return filters;
        }

        private static IFilterDTO ParseFilter(DictionaryNode filterNode, string path, DictionaryNode resources)
        {
            var filterType = filterNode.GetValueStringNode("Identifier").ToFilterNamesEnum();
            if (filterType == Common.Infrastructure.Enums.Filters.None)
            {
                return null;
            }

            var filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(filterType.ToFiltersName());
            if (filterInfo == null)
            {
                return null;
            }

            var filter = new FilterDTO(filterInfo.FilterType, filterInfo.Name, 0, 0, false, 0);
            if (Enum.TryParse(filterNode.GetValueStringNode("BlendModeIdentifier"), out BlendModeEnum blendMode))
            {
                filter.BlendMode = blendMode;
            }

            filter.LayerEnabled = filterNode.GetValueBooleanNode("Enabled") ? LayerEnabledEnum.Enable : LayerEnabledEnum.DisableByUser;
            filter.Effects = ParseEffects(filterInfo, filterNode.GetArrayNode("Effects"), path, resources);

            var subFilters = filterNode.GetDictionaryNode("Sublayers");
            if (subFilters != null)
            {
                filter.SubFilters = ParseFilters(subFilters.GetArrayNode("AdjustmentLayers"), path, resources);
            }

            return filter;
        }

        /// <summary>
        /// The filter's normal default effects, then those of the image and raw variants that the
        /// normal ones lack (by stored effect name and parameter), copied and given the stored
        /// values.
        /// </summary>
        private static List<IEffectDTO> ParseEffects(AdjustmentLayerInfo filterInfo, ArrayNode effectsNode, string path, DictionaryNode resources)
        {
            var templates = filterInfo.GetEffects(LayerTypeEnum.Adjustment, false);
            var known = new HashSet<string>(templates.Select(GetKey));
            foreach (var variant in new[] { filterInfo.GetEffects(LayerTypeEnum.Image, false), filterInfo.GetEffects(LayerTypeEnum.Image, true) })
            {
                templates.AddRange(variant.Where(effect => known.Add(GetKey(effect))));
            }

            var effects = new List<IEffectDTO>();
            foreach (var template in templates)
            {
                var effect = (EffectDTO)template.Clone();
                var parameterNode = FindParameter(effectsNode, template);
                if (parameterNode != null)
                {
                    SetValues(effect, template, parameterNode, path, resources);
                }

                effects.Add(effect);
            }

            return effects;
        }

        private static string GetKey(EffectDTO effect)
        {
            return GetStoredEffectName(effect.EffectName) + "/" + effect.ParamName;
        }

        private static DictionaryNode FindParameter(ArrayNode effectsNode, EffectDTO template)
        {
            if (effectsNode == null)
            {
                return null;
            }

            var effectName = GetStoredEffectName(template.EffectName);
            foreach (var effectNode in effectsNode.OfType<DictionaryNode>())
            {
                if (effectNode.GetValueStringNode("Identifier") != effectName)
                {
                    continue;
                }

                var parameterNode = effectNode.GetDictionaryNode("Parameters")?.GetDictionaryNode(template.ParamName);
                if (parameterNode != null)
                {
                    return parameterNode;
                }
            }

            return null;
        }

        /// <summary>
        /// The name SerializePreset stores an effect under.
        /// </summary>
        private static string GetStoredEffectName(string effectName)
        {
            switch (effectName)
            {
                case "MIPLRawWhiteBalanceEffect":
                    return "MIPLWhiteBalanceEffect";
                case "MIPLRawDevelopCommonEffectID":
                    return "MIPLDevelopCommonEffectID";
                default:
                    return effectName;
            }
        }

        /// <summary>
        /// Stored data of another optional-data type than the catalogue's is not used. A value
        /// of a parameter non-linear for raw is stored as the model value; any other goes back
        /// through the effect's converter.
        /// </summary>
        private static void SetValues(EffectDTO effect, EffectDTO template, DictionaryNode parameterNode, string path, DictionaryNode resources)
        {
            if ((OptionalDataTypes)parameterNode.GetValueLongNode("OptionalDataType") != template.OptionalDataType)
            {
                return;
            }

            var value = parameterNode.GetValue("Value");
            if (value != null)
            {
                effect.Value = template.IsNonLinearForRaw || template.ConverterToModel == null
                    ? value.Value
                    : template.ConverterToModel((float)value.Value, template);
            }

            if (!parameterNode.TryGetValue("OptionalData", out var optionalData))
            {
                return;
            }

            switch (optionalData)
            {
                case StringNode texture:
                    effect.OptionalData = GetResourcePath(texture.Value, path, resources);
                    break;
                case ArrayNode curve:
                    effect.OptionalData = curve.OfType<RealNode>().Select(number => (float)number.Value).ToList();
                    break;
                case DictionaryNode namedFile:
                    effect.OptionalData = GetResourcePath(namedFile.GetValueStringNode("MPParameterOptionalDataPathKey"), path, resources);
                    effect.OptionalDataInfo = namedFile.GetValueStringNode("MPParameterOptionalDataOrigFileNameKey");
                    break;
            }
        }

        /// <summary>
        /// Example: "C:\tex\a.png" listed as "/resources/1f.png" in a preset read from C:\P gives
        /// C:\P\resources\1f.png. A path the preset does not list is kept; an empty one gives null.
        /// </summary>
        private static string GetResourcePath(string storedPath, string path, DictionaryNode resources)
        {
            if (string.IsNullOrEmpty(storedPath))
            {
                return null;
            }

            var localPath = resources?.GetValueStringNode(storedPath);
            if (string.IsNullOrEmpty(localPath) || string.IsNullOrEmpty(path))
            {
                return storedPath;
            }

            return Path.Combine(path, localPath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
