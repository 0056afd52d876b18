/*
 * Builds batch-processing work by enqueuing operations onto a Processing queue rather than
 * changing the image directly. These operations set layer opacity and filter amount, add develop
 * adjustments, a preset's active filters and a sharpening filter, and render a preview. Every
 * filter and effect gets a fresh ID from the shared number generator, and later operations point
 * at that ID. So a filter layer is always enqueued before its effects, its parameter values and
 * its child filters, which recurse with the new ID as their parent. Effect values reach the queue
 * only through SetEffectValue, which enqueues an operation just for parameters that report a
 * change. All steps are protected and virtual, so derived classes choose which ones a batch run
 * uses and in what order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Models.BatchProcessing.Base
{
    /// <summary>
    /// Base model for batch operations
    /// </summary>
    public abstract class BatchProcessingBaseModel
    {


        /// <summary>
        ///  name of the sharpener operation
        /// </summary>
        private const string SHARPENING = "MicroSharpnessAdjustmentLayer";

        /// <summary>
        /// Reset event of batch
        /// </summary>
        protected ManualResetEventSlim _manualReset;
        /// <summary>
        /// Number generator
        /// </summary>
        protected INumberGeneratorService _numberGenerator;

        /// <summary>
        /// Helper for generate batch settings for various operations
        /// </summary>
        private readonly BatchSettingsHelper _batchSettingsHelper;
        /// <summary>
        /// Operation id generator for render operation
        /// </summary>
        private readonly IOpreationIdGenerator _idGenerator;

        /// <summary>
        /// constructor
        /// </summary>
        protected BatchProcessingBaseModel()
        {
            // Created with the default constructor, so the event starts unsignaled; it is exposed
            // as ResetEvent, and nothing in this class sets it or waits on it.
            _manualReset = new ManualResetEventSlim();
            // One generator per instance supplies every filter and effect ID below, so the parent
            // IDs passed down the recursion refer to layers this model has already enqueued.
            _numberGenerator = new NumberGeneratorService();
            _batchSettingsHelper = new BatchSettingsHelper();
            // Passed to every RenderOperation this model creates.
            _idGenerator = new OpreationIdGenerator();
        }

        /// <summary>
        /// Reset event of batch
        /// </summary>
        public ManualResetEventSlim ResetEvent => _manualReset;

        /// <summary>
        /// set properties of the layer
        /// </summary>
        /// <param name="processing"></param>
        /// <param name="layerID"></param>
        protected virtual void SetLayerProperties(Processing.Processing processing, uint layerID)
        {
            // Both values are enqueued as 1; SetPresetAmount can enqueue another
            // SetFiltersAmountOperation for the same layer with a different amount.
            processing.EnqueueOperation(new SetLayerOpacityOperation(layerID, 1));
            processing.EnqueueOperation(new SetFiltersAmountOperation(layerID, 1));
        }

        /// <summary>
        /// Add develop filter operations to processing
        /// </summary>
        /// <param name="processing">processing to add filters</param>
        /// <param name="image">miplImage to add filter</param>
        /// <param name="preset">Processing preset</param>
        /// <param name="layerID">parent id</param>
        protected virtual void AddDevelopLayer(Processing.Processing processing, MiplImage image, IFiltersGroupDTO preset, UInt32 layerID)
        {
            if (processing == null)
            {
                return;
            }

            // The develop filter's structure comes from the registered adjustment layer info, not
            // from the preset, which only supplies values; if no such info is registered, nothing
            // is enqueued.
            AdjustmentLayerInfo developFilter =
                AppStorages.FiltersInfo.GetAdjustmentLayerInfo(
                    FilterNamesCollection.ToFiltersName(Common.Infrastructure.Enums.Filters.AdjustmentLayer));

            if (developFilter == null)
            {
                return;
            }

            // Effects of every sub-filter of the preset's first AdjustmentLayer filter are
            // flattened into one list. With a null preset or no such filter the list stays empty,
            // so SetEffectValue skips every develop parameter and only filter layers and effects
            // are enqueued.
            List<IEffectDTO> presetEffects = new List<IEffectDTO>();

            if (preset != null)
            {
                IFilterDTO filter = preset.Filters.FirstOrDefault(x => x.FilterType == Common.Infrastructure.Enums.Filters.AdjustmentLayer);
                if (filter != null)
                {
                    filter.SubFilters?.ForEach(x =>
                    {
                        presetEffects.AddRange(x.Effects);
                    });
                }
            }

            // Only the top develop filter is added as first child of the layer; its children
            // recurse with the default value of false.
            AddDevelopFilter(processing, image, developFilter, presetEffects, layerID, true);
        }


        /// <summary>
        ///  add preset operations to processing
        /// </summary>
        /// <param name="processing">processing</param>
        /// <param name="preset">processing preset</param>
        /// <param name="image">miplimage for adding filters to illusion layer</param>
        /// <param name="layerID">parent id</param>
        protected virtual void AddPresetToPrecessing(Processing.Processing processing, IFiltersGroupDTO preset, MiplImage image, UInt32 layerID)
        {
            if (processing == null)
            {
                return;
            }

            // Inactive filters are skipped, and AddFilter also drops AdjustmentLayer filters, so a
            // preset's develop settings reach the queue only through AddDevelopLayer.
            preset.Filters.ToList().ForEach(x =>
            {
                if (x.LayerEnabled == LayerEnabledEnum.Active)
                {
                    AddFilter(processing, image, x, layerID);
                }
            });
        }


        /// <summary>
        /// Set preset amount value
        /// </summary>
        /// <param name="processing">processing </param>
        /// <param name="layerID">layer id</param>
        /// <param name="amount">preset amount</param>
        protected virtual void SetPresetAmount(Processing.Processing processing, double amount, UInt32 layerID)
        {
            processing.EnqueueOperation(new SetFiltersAmountOperation(layerID, amount));
        }

        /// <summary>
        /// Add develop filter operations
        /// </summary>
        /// <param name="processing">processing</param>
        /// <param name="image">miplimage which is used for checking raw type</param>
        /// <param name="filter">filter to add</param>
        /// <param name="presetEffects">effects from preset for overriding default values</param>
        /// <param name="parentID">parent id</param>
        protected virtual void AddDevelopFilter(Processing.Processing processing, MiplImage image, AdjustmentLayerInfo filter, List<IEffectDTO> presetEffects, UInt32 parentID,
            bool isFirstChild = false)
        {
            if (processing == null)
            {
                return;
            }

            // Each node of the develop tree gets a new ID, which becomes the parent of its effects
            // and of its child filters.
            UInt32 filterID = _numberGenerator.GetNextID();

            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            // Effects for an adjustment layer, chosen by whether the image is raw, are grouped by
            // effect name. One AddEffectOperation is enqueued per effect, and every parameter in
            // that group is set against the same effect ID. For example, parameters belonging to
            // effects A, A and B yield two effects, the first receiving two parameters.
            foreach (var effectGroup in filter.GetEffects(LayerTypeEnum.Adjustment, image.GetIsRaw()).Cast<EffectDTO>().ToList()
                .GroupBy(p => p.EffectName, x => x))
            {
                if (processing != null)
                {
                    var effectID = _numberGenerator.GetNextID();

                    processing.EnqueueOperation(new AddEffectOperation(image, filterID, effectID,
                        effectGroup.Key, null));

                    effectGroup.ToList().ForEach(dto =>
                    {
                        // The filter info's DTO is cloned, so copying a preset value into it
                        // leaves the stored defaults unchanged. The preset value is matched by
                        // parameter name alone, taking the first match from any sub-filter of the
                        // preset.
                        SetEffectValue(processing, filterID, effectID, (IEffectDTO)dto.Clone(), presetEffects.FirstOrDefault(x => x.ParamName == dto.ParamName));
                    });
                }
            }

            // Children are enqueued after all of this filter's effects, with this filter's ID as
            // their parent.
            filter.Child?.ForEach(x =>
            {
                if (x != null)
                    AddDevelopFilter(processing, image, x, presetEffects, filterID);
            });
        }

        /// <summary>
        /// Add sharpen filter
        /// </summary>
        /// <param name="processing">processing</param>
        /// <param name="image">miplimage which is used for checking raw type</param>
        /// <param name="sharpen">sharpen type</param>
        /// <param name="isRaw">is raw image</param>
        /// <param name="parentID">parent id</param>
        protected virtual void AddSharpenFilter(Processing.Processing processing, MiplImage image, SharpenTypes sharpen, Boolean isRaw, UInt32 parentID)
        {
            if (processing == null)
            {
                return;
            }

            // If there is no parameter list for this sharpen type and raw flag, no sharpening is
            // added.
            List<KeyValuePair<String, Double>> sharpenParams = SharpenTypeCollections.GetEffectParamsForSharpen(sharpen, isRaw);

            if (sharpenParams == null)
            {
                return;
            }

            // The sharpening filter is looked up by its registered name; if it is absent, nothing
            // is enqueued.
            AdjustmentLayerInfo sharpenFilter =
                AppStorages.FiltersInfo.GetAdjustmentLayerInfoByFilterName(SHARPENING);

            if (sharpenFilter == null)
            {
                return;
            }

            FilterDTO filter = new FilterDTO(FilterNamesCollection.ToFilterNamesEnum(sharpenFilter.Identifier), sharpenFilter.Name, 0,
                0, false, 0);

            // Effects are taken for a plain filter layer with the raw flag fixed to false; isRaw
            // only selects the parameter values above.
            List<EffectDTO> effectsDTO =
                sharpenFilter.GetEffects(LayerTypeEnum.Filter, false);

            // Each default effect is cloned and given its value from sharpenParams.
            filter.Effects = GetEffects(effectsDTO, sharpenParams);

            // The built filter goes through AddFilter, which passes each effect as its own preset
            // parameter, so only effects that count as changed get a set-parameter operation.
            AddFilter(processing, image, filter, parentID);
        }


        /// <summary>
        ///  Add all filter information to processing
        /// </summary>
        /// <param name="processing">processing</param>
        /// <param name="image">miplimage which is used for checking raw type</param>
        /// <param name="filter">add filter </param>
        /// <param name="parentID">parent id</param>
        protected virtual void AddFilter(Processing.Processing processing, MiplImage image, IFilterDTO filter, UInt32 parentID)
        {
            if (processing == null)
            {
                return;
            }

            // AdjustmentLayer filters, together with all their sub-filters, are never added here;
            // develop settings go through AddDevelopFilter instead.
            if (filter.FilterType == Common.Infrastructure.Enums.Filters.AdjustmentLayer)
            {
                return;
            }

            UInt32 filterID = _numberGenerator.GetNextID();

            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, false));

            // A normal blend mode enqueues no blend operation.
            if (filter.BlendMode != BlendModeEnum.MIPL_BLEND_NORMAL)
            {
                processing.EnqueueOperation(new SetBlendModeOperation(filterID, filter.BlendMode));
            }

            // Grouped by effect name as in AddDevelopFilter: one AddEffectOperation per name, then
            // one call per parameter under that effect's ID.
            foreach (var effectGroup in filter.Effects.Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName, x => x))
            {
                if (processing != null)
                {
                    var effectID = _numberGenerator.GetNextID();

                    processing.EnqueueOperation(new AddEffectOperation(image, filterID, effectID,
                        effectGroup.Key, null));

                    effectGroup.ToList().ForEach(parameter =>
                    {
                        // The clone is passed as the parameter and the original DTO as the preset
                        // parameter, so the filter's own values are applied, but only for
                        // parameters that report a change.
                        SetEffectValue(processing, filterID, effectID, (IEffectDTO)parameter.Clone(), parameter);
                    });
                }
            }


            // Sub-filters become children of this filter's new ID and are added recursively.
            if (filter.SubFilters != null)
            {
                filter.SubFilters.ForEach(x =>
                {
                    AddFilter(processing, image, x, filterID);
                });
            }
        }

        /// <summary>
        /// Creates set effect operations
        /// </summary>
        /// <param name="processing">processing </param>
        /// <param name="filterID">filter id</param>
        /// <param name="effectID">effect id</param>
        /// <param name="parameter">effect parameter </param>
        /// <param name="presetParameter">preset effect parameter</param>
        protected virtual void SetEffectValue(Processing.Processing processing, UInt32 filterID, UInt32 effectID,
            IEffectDTO parameter, IEffectDTO presetParameter)
        {
            if (processing == null)
            {
                return;
            }

            // A parameter with no preset counterpart, or whose counterpart reports no change,
            // enqueues nothing.
            if (presetParameter == null)
            {
                return;
            }

            if (!((EffectDTO)presetParameter).IsEffectChanged())
            {
                return;
            }

            // This is a reference comparison. When the two are different objects, the preset value
            // is copied into the parameter, which both callers pass as a clone, so the source DTO
            // keeps its value.
            if (parameter != presetParameter)
            {
                ((EffectDTO)parameter).Value = presetParameter.Value;
            }

            // The value sent to the queue is read through IEffectMIPL, so the parameter object
            // must implement that interface as well as being an EffectDTO.
            processing.EnqueueOperation(new SetEffectParameterOperation(filterID, effectID, parameter.ParamName,
                ((IEffectMIPL)parameter).GetValue(), false));

            // Only curve, HSL curve and governor preset list parameters get optional data, taken
            // from the preset parameter and enqueued after the value; other types stop at the
            // value.
            switch (parameter.OptionalDataType)
            {
                case OptionalDataTypes.Curve:
                case OptionalDataTypes.HSLCurves:
                case OptionalDataTypes.GovernorPresetList:
                    processing.EnqueueOperation(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, presetParameter.OptionalData));
                    break;
            }
        }

        /// <summary>
        /// Adds render operation
        /// </summary>
        /// <param name="processing">processing</param>
        /// <param name="originalSize">settings image size</param>
        /// <param name="targetSize">Image size after resize</param>
        protected virtual void AddRenderOperation(Processing.Processing processing, Size originalSize, Size targetSize)
        {
            if (processing == null)
            {
                return;
            }

            // The render setting is derived from both the settings size and the resized target
            // size.
            RenderSetting setting = _batchSettingsHelper.CreateRenderSettingForPreview(originalSize, targetSize);

            var renderOperation = new RenderOperation(_idGenerator, setting);


            processing.EnqueueOperation(renderOperation);
        }


        #region Private 

        /// <summary>
        /// Generates new Effects based on effectsDTO and set effect values
        /// </summary>
        /// <param name="effectsDTO">effects DTO</param>
        /// <param name="effectParamsValues">list of effects param values to be set </param>
        private List<IEffectDTO> GetEffects(List<EffectDTO> effectsDTO, List<KeyValuePair<String, Double>> effectParamsValues)
        {
            List<IEffectDTO> list = new List<IEffectDTO>();

            foreach (var effectGroup in effectsDTO.GroupBy(p => p.EffectName, x => x))
            {
                CommonWrapper.GetEffectParameters(effectGroup.Key);

                foreach (EffectDTO parameter in effectGroup)
                {
                    // Cloned so the filter info's stored defaults stay untouched.
                    EffectDTO newItem = (EffectDTO)parameter.Clone();

                    // FirstOrDefault on a list of KeyValuePair structs returns the default pair
                    // when no key matches. So a parameter missing from sharpenParams gets the
                    // value 0 rather than keeping its default.
                    var kvPair = effectParamsValues.FirstOrDefault(x => x.Key == newItem.ParamName);

                    SetEffectDTOValue(newItem, kvPair.Value);

                    list.Add(newItem);
                }
            }
            return list;
        }


        /// <summary>
        /// Set effect dto value
        /// </summary>
        /// <param name="parameter">paramater value</param>
        /// <param name="value"> value</param>
        private void SetEffectDTOValue(EffectDTO parameter, Double value)
        {
            parameter.Value = value;
        }
        #endregion

    }
}
