/*
 * Reads the default effects of one filter from its node in the filter catalogue. A filter node
 * may hold three effect arrays: "Effects" (normal), "EffectsRAW" (raw images) and "EffectsIMG"
 * (image layers); a missing array leaves its list null. Each effect is a dictionary with
 * "Identifier", the engine's effect name, and "Parameters", an array of parameter dictionaries:
 *   ParamName (string), Name (shown text, translated; default ParamName), Type (an Effects member
 *   name; default Slider), MinValue, MaxValue, Default (numbers), MiplMinValue and MiplMaxValue
 *   (the engine's range; when both are given, values map linearly between the two ranges,
 *   otherwise the engine gets the value as it is), Hidden, DoNotReset, NonlinearForRaw (booleans),
 *   DefaultForNonlinearRaw (number), SliderBackground (array of strings), OptionalDataType
 *   (integer), OptionalData (the default optional data: a string or an array of numbers),
 *   ActionDelay (milliseconds) and ExpandedData (any value).
 * Every parameter becomes one EffectDTO, in file order. The ExpandedData values of a variant are
 * collected under their ParamName into that variant's expanded data, which stays null when no
 * parameter has one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
    internal class FilterParserModel
    {
        public Infrastructure.Enums.Filters FilterType { get; private set; }

        public List<EffectDTO> EffectDTOList { get; private set; }
        public List<EffectDTO> EffectRawDTOList { get; private set; }
        public List<EffectDTO> EffectImgDTOList { get; private set; }

        public Dictionary<string, object> ExpandedFilterData { get; private set; }
        public Dictionary<string, object> ExpandedFilterDataRaw { get; private set; }
        public Dictionary<string, object> ExpandedFilterDataImg { get; private set; }

        /// <exception cref="InvalidCastException">A value of the wrong node type, such as a
        /// string where a number is expected.</exception>
        public FilterParserModel(DictionaryNode filterNode, Infrastructure.Enums.Filters filterType)
        {
            FilterType = filterType;

            EffectDTOList = ParseEffects(filterNode.GetArrayNode("Effects"), out var expanded);
            ExpandedFilterData = expanded;
            EffectRawDTOList = ParseEffects(filterNode.GetArrayNode("EffectsRAW"), out expanded);
            ExpandedFilterDataRaw = expanded;
            EffectImgDTOList = ParseEffects(filterNode.GetArrayNode("EffectsIMG"), out expanded);
            ExpandedFilterDataImg = expanded;
        }

        private static List<EffectDTO> ParseEffects(ArrayNode effectsNode, out Dictionary<string, object> expandedData)
        {
            expandedData = null;
            if (effectsNode == null)
            {
                return null;
            }

            var result = new List<EffectDTO>();
            foreach (DictionaryNode effectNode in effectsNode)
            {
                var effectName = effectNode.GetValueStringNode("Identifier");
                var parameters = effectNode.GetArrayNode("Parameters");
                if (parameters == null)
                {
                    continue;
                }

                foreach (DictionaryNode parameterNode in parameters)
                {
                    var effect = ParseParameter(effectName, parameterNode);
                    result.Add(effect);

                    if (parameterNode.TryGetValue("ExpandedData", out var expandedNode))
                    {
                        expandedData = expandedData ?? new Dictionary<string, object>();
                        expandedData[effect.ParamName] = ToObject(expandedNode);
                    }
                }
            }

            return result;
        }

        private static EffectDTO ParseParameter(string effectName, DictionaryNode node)
        {
            var paramName = node.GetValueStringNode("ParamName");
            var name = node.GetValueStringNode("Name");
            var minValue = node.GetValue("MinValue") ?? 0;
            var maxValue = node.GetValue("MaxValue") ?? 0;
            var defaultValue = node.GetValue("Default") ?? 0;
            var optionalData = ToOptionalData(node.TryGetValue("OptionalData", out var optionalNode) ? optionalNode : null);

            var effectType = Effects.Slider;
            var type = node.GetValueStringNode("Type");
            if (!string.IsNullOrEmpty(type))
            {
                Enum.TryParse(type, out effectType);
            }

            var effect = new EffectDTO
            {
                EffectName = effectName,
                ParamName = paramName,
                Name = (string.IsNullOrEmpty(name) ? paramName : name).Translate(),
                EffectType = effectType,
                MinValue = minValue,
                MaxValue = maxValue,
                Default = defaultValue,
                Value = defaultValue,
                IsHidden = node.GetValueBooleanNode("Hidden"),
                DoNotReset = node.GetValueBooleanNode("DoNotReset"),
                IsNonLinearForRaw = node.GetValueBooleanNode("NonlinearForRaw"),
                DefaultForNonlinearRaw = node.GetValue("DefaultForNonlinearRaw") ?? defaultValue,
                SliderBackgroundList = node.GetArrayNode("SliderBackground")?.GetListStringNode() ?? new List<string>(),
                OptionalDataType = (OptionalDataTypes)node.GetValueLongNode("OptionalDataType"),
                OptionalDataDefault = optionalData,
                OptionalData = ToOptionalData(optionalNode),
                ActionDelay = TimeSpan.FromMilliseconds(node.GetValue("ActionDelay") ?? 0)
            };

            SetConverters(effect, node.GetValue("MiplMinValue"), node.GetValue("MiplMaxValue"));
            return effect;
        }

        /// <summary>
        /// Example: a model range of -100 to 100 with an engine range of -1 to 1 sends 50 as 0.5
        /// and reads 0.5 back as 50. A range of zero width maps every value to its start.
        /// </summary>
        private static void SetConverters(EffectDTO effect, double? miplMinValue, double? miplMaxValue)
        {
            // The sliders show the model value as it is.
            effect.ConverterToUI = (value, dto) => value;
            effect.ConverterFromUIToModel = (value, dto) => value;

            if (miplMinValue == null || miplMaxValue == null)
            {
                effect.ConverterToMipl = dto => (float)dto.Value;
                effect.ConverterToModel = (value, dto) => value;
                return;
            }

            var miplMin = miplMinValue.Value;
            var miplMax = miplMaxValue.Value;
            effect.ConverterToMipl = dto => (float)MapRange(dto.Value, dto.MinValue, dto.MaxValue, miplMin, miplMax);
            effect.ConverterToModel = (value, dto) => MapRange(value, miplMin, miplMax, dto.MinValue, dto.MaxValue);
        }

        private static double MapRange(double value, double fromMin, double fromMax, double toMin, double toMax)
        {
            if (fromMax == fromMin)
            {
                return toMin;
            }

            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }

        /// <summary>
        /// A string stays a string and an array of numbers becomes a List&lt;float&gt;, the two
        /// forms effects keep optional data in; anything else gives null.
        /// </summary>
        private static object ToOptionalData(PNode node)
        {
            switch (node)
            {
                case StringNode stringNode:
                    return stringNode.Value;
                case ArrayNode arrayNode:
                    return arrayNode.Select(item => (float)ToNumber(item)).ToList();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Strings are translated, since expanded data holds texts for the user such as the items
        /// of a combo box; an array of strings becomes a List&lt;string&gt;, other arrays a
        /// List&lt;object&gt; and a dictionary a Dictionary&lt;string, object&gt;.
        /// </summary>
        private static object ToObject(PNode node)
        {
            switch (node)
            {
                case StringNode stringNode:
                    return stringNode.Value.Translate();
                case RealNode realNode:
                    return realNode.Value;
                case IntegerNode integerNode:
                    return integerNode.Value;
                case BooleanNode booleanNode:
                    return booleanNode.Value;
                case ArrayNode arrayNode when arrayNode.All(item => item is StringNode):
                    return arrayNode.Select(item => ((StringNode)item).Value.Translate()).ToList();
                case ArrayNode arrayNode:
                    return arrayNode.Select(ToObject).ToList();
                case DictionaryNode dictionaryNode:
                    return dictionaryNode.ToDictionary(pair => pair.Key, pair => ToObject(pair.Value));
                default:
                    return null;
            }
        }

        private static double ToNumber(PNode node)
        {
            switch (node)
            {
                case RealNode realNode:
                    return realNode.Value;
                case IntegerNode integerNode:
                    return integerNode.Value;
                default:
                    throw new InvalidCastException("Number expected in the optional data of an effect.");
            }
        }
    }
}
