/*
 * Turns a layer's filter group into a plist array: each filter becomes a dictionary of its
 * opacity, flags, blend mode, grouped effect parameters, mask name and, recursively, its own
 * sub-filters. Effects are grouped by effect name. Each parameter is written by its optional data
 * type as a plain value, a named texture, a texture cache name or a curve of reals. Every mask and
 * texture path met on the way is added to CachedFilesNames. Serialize resets that list, so the
 * caller must read it after each Serialize call and before the next.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using PListNet.Nodes;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Core.DTO;
using Common.Core.DataModels.History;
using System.Security.Cryptography;
using MiplWrapper;
using Common.Core.Helpers;
using PListNet;
using Common.Core.Extensions;
using Common.Core.Models.Document;

namespace Common.Core.Models.HistoryStep
{
    /// <summary>
    /// HistoryStepSerializer creates a fresh instance for each layer and copies CachedFilesNames
    /// out right after Serialize.
    /// </summary>
    internal class SerializeFiltersGroup
    {
        private IImageDocument _document;
        private Size _preferredCanvasSize;
        /// <summary>
        /// Full paths of the mask and texture files referenced by the last Serialize call; it is
        /// null until Serialize first runs, because only Serialize creates it.
        /// </summary>
        public List<string> CachedFilesNames { get; private set; }

        public SerializeFiltersGroup(IImageDocument document, Size preferredCanvasSize)
        {
            if (document == null) throw new ArgumentNullException("document");

            _document = document; 
            _preferredCanvasSize = preferredCanvasSize;
            
        }

        public ArrayNode Serialize(IFiltersGroupDTO filtersGroup)
        {
            // Nested sub-filters add to this same list through SerializeSubFilters, so one call
            // gathers the files of the whole filter tree.
            CachedFilesNames = new List<string>();
            ArrayNode filterList = new ArrayNode();
            
            filtersGroup.Filters.ToList().ForEach(filter =>
            {
                var dictionaryNode = SerializeFilterDefault(filter);
                if (dictionaryNode != null)
                    filterList.Add(dictionaryNode);
            });

            return filterList;
        }

        public ArrayNode SerializeSubFilters(IFilterDTO filter)
        {
            // A null SubFilters list yields null, so the SubLayersStates key is left out; an empty
            // list yields an empty array, which is written.
            if (filter.SubFilters == null) 
                return null;

            ArrayNode subFilters = new ArrayNode();
            foreach (var subFilter in filter.SubFilters)
            {
                // Recurses through SerializeFilterDefault, so a sub-filter's own sub-filters nest
                // to any depth.
                subFilters.Add(SerializeFilterDefault(subFilter));
            }
            return subFilters;
        }

        private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
        {
            // параметры слоя
            var effects = new ArrayNode();
            // Every effect must implement IEffectMIPL for this cast. Effects sharing an EffectName
            // become one EffectsArray entry; for example, two parameters of one effect give one
            // dictionary holding both under Parameters.
            filter.Effects.GroupBy(x => ((IEffectMIPL)x).EffectName).Select(o => SerializeEffects(o)).ToList().ForEach(item => effects.Add(item));
            var subFilters = SerializeSubFilters(filter);
            // Only OnlyVisible counts as disabled; every other LayerEnabled value writes Enabled
            // as true.
            bool layerEnabled = filter.LayerEnabled != LayerEnabledEnum.OnlyVisible;
            // идентификатор слоя
            string identifier = _document.SerializeSpecific.SerializeFilterIdentifier(filter.FilterType);

            // Identifier holds the text of the filter's state, while LayerIdentifier holds the
            // specific serializer's mapping of the filter type. Doubled braces in the format
            // escape literal braces, so a 1024 by 768 canvas is written as {1024, 768}.
            var filterList = new DictionaryNode{
                { "Amount", new RealNode(filter.Opacity) },
                { "Enabled", new BooleanNode(layerEnabled) },
                { "Hidden", new BooleanNode(filter.IsHidden) },
                { "Identifier", new StringNode(filter.State.ToString()) },
                { "MaskEnabled", new BooleanNode(true) },
                { "Name", new StringNode(filter.Name) },
                { "BlendModeIdentifier", new StringNode(filter.BlendMode.ToString()) },
                { "BlendModeModified", new BooleanNode(filter.IsBlendModeChanged) },
                { "EffectsArray", effects },
                { "LayerIdentifier", new StringNode(identifier) },
                { "PreferredCanvasSize", new StringNode(string.Format("{{{0}, {1}}}", _preferredCanvasSize.Width, _preferredCanvasSize.Height))}
            };

            var mask = SerializeMask(filter);
            // HistoryMaskName is added only when the filter has a mask.
            if (mask != null)
                filterList.Add("HistoryMaskName", mask);
            if (subFilters != null)
                filterList.Add(new KeyValuePair<string, PNode>("SubLayersStates", subFilters));
            return filterList;
        }
        
        private StringNode SerializeMask(IFilterDTO filter)
        {
            if (filter.Mask == null) return null;
            string maskFileName = _document.CacheManager.GetMaskCachedFile(filter.MaskState);
            // The caller gets the full cached path, while the plist gets only the file name;
            // CachedFilesParserModel later turns that name back into a path with GetPathFileByKey.
            CachedFilesNames.Add(maskFileName);
            return new StringNode(Path.GetFileName(maskFileName));
        }

        private DictionaryNode SerializeEffects(IGrouping<string, IEffectDTO> effects)
        {
            string identifier = effects.Key;
            return new DictionaryNode 
            {
                { "Identifier", new StringNode(identifier) },
                { "Parameters", SerializeParameter(effects) }
            };
        }

        /// <summary>
        /// All parameters of one effect go into one dictionary keyed by ParamName, so the names
        /// within a group must be distinct.
        /// </summary>
        private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters)
        {
            DictionaryNode parameterList = new DictionaryNode();
            foreach (var item in parameters)
            {
                var node = SerializeParamValue(item);
                if (node != null) parameterList.Add(item.ParamName, node);
            }
            return parameterList;
        }

        private bool IsEffectChanged(IEffectDTO param)
        {
            return ((EffectDTO)param).IsEffectChanged();
        }

        /// <summary>
        /// Picks the plist shape by OptionalDataType; every shape carries OptionalDataType and
        /// Value next to any optional data.
        /// </summary>
        private DictionaryNode SerializeParamValue(IEffectDTO effectDTO)
        {
            var mipl = (IEffectMIPL)effectDTO;
            float value = mipl.GetValue();
            var type = effectDTO.OptionalDataType;
            object optionalData = mipl.OptionalData;
            object optionalDataInfo = effectDTO.OptionalDataInfo;

            DictionaryNode paramValues = null;
            switch (type)
            {
                case OptionalDataTypes.NamedStringParameter:
                    paramValues = new DictionaryNode
                    {
                        {"OptionalData", SerializeNamedStringParameter(optionalData, optionalDataInfo)},
                        {"OptionalDataType", new IntegerNode((int)type)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                case OptionalDataTypes.IMPTextureParameter:
                    paramValues = new DictionaryNode
                    {
                        {"OptionalData", new StringNode(LoadTexture(optionalData))},
                        {"OptionalDataType", new IntegerNode((int)type)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                case OptionalDataTypes.CurveParameter:
                    paramValues = new DictionaryNode
                    {
                        {"OptionalData", GetArrayNodeFromArrayReal(optionalData)},
                        {"OptionalDataType", new IntegerNode((int)type)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                // For plain parameters, a NormalizedEffectDTO also stores its raw nonlinear flag
                // and the normalized value computed by EffectDTONormalizeValueHelper.
                default:
                    paramValues = new DictionaryNode();
                    if(effectDTO is NormalizedEffectDTO)
                    {
                        paramValues.Add("NonlinearForRaw", new BooleanNode(effectDTO.IsNonLinearForRaw));
                        paramValues.Add("NormalizedValue", new RealNode(EffectDTONormalizeValueHelper.NormalizeValue((NormalizedEffectDTO)effectDTO)));
                    }
                    paramValues.Add("OptionalDataType", new IntegerNode((int)type));
                    paramValues.Add("Value", new RealNode(value));
                    break;
            }

            return paramValues;
        }

        private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo)
        {
            // A null info gives an empty original file name.
            string optionalDataInfoValue = string.Empty;
            if (optionalDataInfo != null)
                optionalDataInfoValue = optionalDataInfo as string;
            return new DictionaryNode()
            {
                { "MPParameterOptionalDataOrigFileNameKey", new StringNode(optionalDataInfoValue)},
                { "MPParameterOptionalDataPathKey", new StringNode(LoadTexture(optionalData))}
            };
        }
        
        /// <summary>
        /// Records the raw path only when it is non-empty, then returns the cache manager's
        /// serialized form of that path for the plist.
        /// </summary>
        private string LoadTexture(object optionalData)
        {
            var pathTexture = optionalData as string;
            if (!string.IsNullOrEmpty(pathTexture))
                CachedFilesNames.Add(pathTexture);
            return _document.CacheManager.SerializeCacheName(pathTexture);
        }

        /// <summary>
        /// Anything other than a List&lt;float&gt; gives an empty array; a curve of 0, 0.5 and 1
        /// gives three RealNode entries in the same order.
        /// </summary>
        private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
        {
            var result = new ArrayNode();
            var floatList = arrayReal as List<float>;
            if (floatList == null)
                return result;
            
            foreach (float number in floatList)
                result.Add(new RealNode(number));

            return result;
        }
    }
}
