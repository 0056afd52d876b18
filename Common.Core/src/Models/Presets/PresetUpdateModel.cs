/*
 * Builds a single preview bitmap of a preset applied to the selected layer by queuing edit
 * operations on a copied processing pipeline and then blocking until that copy reports a finished
 * render. GetPreviewImage drives the fixed order: strip the layers above and the mask, reset
 * opacity and filter amount, insert the develop filter tree, add the preset's other enabled
 * filters, then queue the render. The add-filter methods recurse through child filters, drawing
 * every filter and effect ID from the shared number generator. The render-finished handler hands
 * the bitmap back through a field and a wait handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations.Layers;
using Common.Core.Operations.Mask;
using Common.Core.Processing.RenderSettings;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using MiplWrapper;
using JetBrains.Annotations;

namespace Common.Core.Models.Presets
{
    /// <summary>
    /// Each instance serves one preview: the constructor subscribes to the copy's RenderFinished,
    /// and GetPreviewImage unsubscribes after its wait returns.
    /// </summary>
    internal class PresetUpdateModel
    {
        [NotNull]
        private readonly IProcessingManager _processingManager;
        /// <summary>
        /// Resolved once in the constructor from the selected layer ID; null when no layer has that
        /// ID or the layer list is null.
        /// </summary>
        [CanBeNull]
        private readonly Layer _layer;
        [NotNull]
        private readonly PresetUpdateData _presetUpdateData;
        [NotNull]
        private readonly PresetSettingsHelper _presetSettingsHelper;
        /// <summary>
        /// Set only by PresetRenderFinished. GetPreviewImage blocks on it with no timeout.
        /// </summary>
        [NotNull]
        private readonly ManualResetEventSlim _resetEventImageRender;
        /// <summary>
        /// Handoff slot between the render-finished handler and GetPreviewImage, cleared after each
        /// read.
        /// </summary>
        [CanBeNull]
        private BitmapSource _presetImage;

        /// <summary>
        /// A preset filter whose effects include any of these effect names is skipped in full,
        /// together with its child filters, by CanAddFilter.
        /// </summary>
        internal static readonly List<string> ListNoRenderEffects =
            new List<string>
                {
                    "MIPLDenoiseLaplacianEffect", "MIPLSharpenEffect",
                    "MIPLDetailsEffect"
                };

        internal PresetUpdateModel([NotNull] IProcessingManager processingManager,
            [NotNull] PresetUpdateData presetUpdateData)
        {
            _processingManager = processingManager;
            _presetUpdateData = presetUpdateData;
            _layer = GetCurrentLayer();
            _presetSettingsHelper = new PresetSettingsHelper();
            // The handler is attached before any render operation is queued, so a finished render
            // can't be missed.
            _presetUpdateData.CopyProcessing.RenderFinished += PresetRenderFinished;
            _resetEventImageRender = new ManualResetEventSlim();
            _resetEventImageRender.Reset();
        }

        /// <summary>
        /// Returns null when there is no copied pipeline. Otherwise it enqueues all edits in a
        /// fixed order and blocks the calling thread until a PresetRendering result arrives.
        /// </summary>
        public BitmapSource GetPreviewImage()
        {
            if (_presetUpdateData.CopyProcessing == null)
            {
                return null;
            }

            // Only the selected layer and the layers below it remain, and its mask is removed. The
            // preview therefore shows the preset on that layer without partial masking.
            RemoveAboveLayers();
            SetLayerProperties();
            AddDevelopLayer();
            AddPresetToProcessing(_presetUpdateData.Preset);
            AddRenderOperation();
            _resetEventImageRender.Wait();

            // The handler is detached only after the wait, so it stays attached while the render
            // runs.
            _presetUpdateData.CopyProcessing.RenderFinished -= PresetRenderFinished;

            var result = _presetImage;
            // Clearing the field means a later call returns only an image from its own render.
            _presetImage = null;
            return result;
        }

        /// <summary>
        /// Matches on ID. The match is cast to Layer, so a layer of another ILayer type makes the
        /// cast throw.
        /// </summary>
        private Layer GetCurrentLayer()
        {
            ILayer result = null;
            var layers = _presetUpdateData.LayersManager.Layers;
            if (layers != null)
            {
                result = layers.FirstOrDefault(x => x.ID == _presetUpdateData.IdLayerSelect);
            }

            return (Layer)result;
        }

        /// <summary>
        /// Opacity and filter amount of 1 make the preset show at full strength, whatever the
        /// layer's current settings are.
        /// </summary>
        private void SetLayerProperties()
        {
            if (_presetUpdateData.CopyProcessing == null)
            {
                return;
            }

            _presetUpdateData.CopyProcessing.EnqueueOperation(
                new SetLayerOpacityOperation(_presetUpdateData.IdLayerSelect, 1));
            _presetUpdateData.CopyProcessing.EnqueueOperation(
                new SetFiltersAmountOperation(_presetUpdateData.IdLayerSelect, 1));
        }

        private void RemoveAboveLayers()
        {
            if (_presetUpdateData.CopyProcessing == null)
            {
                return;
            }

            _presetUpdateData.CopyProcessing.EnqueueOperation(
                new RemoveAllAboveLayerOperation(_presetUpdateData.IdLayerSelect));
            _presetUpdateData.CopyProcessing.EnqueueOperation(new RemoveMaskOperation(_presetUpdateData.IdLayerSelect));
        }

        /// <summary>
        /// Adds only preset filters that are switched on and whose filter type has adjustment-layer
        /// info. CanAddFilter drops the Develop filter here because AddDevelopLayer handles it
        /// separately.
        /// </summary>
        private void AddPresetToProcessing(IFiltersGroupDTO preset)
        {
            if (_presetUpdateData.CopyProcessing != null)
            {
                preset.Filters.ToList().ForEach(
                    x =>
                        {
                            var filter =
                                AppStorages.FiltersInfo.GetAdjustmentLayerInfo(
                                    FilterNamesCollection.ToFiltersName(x.FilterType));
                            if (_layer != null && filter != null && x.LayerEnabled == LayerEnabledEnum.On)
                            {
                                AddFilter(_layer, filter, x, _presetUpdateData.IdLayerSelect);
                            }
                        });
            }
        }

        private void AddDevelopLayer()
        {
            if (_presetUpdateData.CopyProcessing == null)
            {
                return;
            }

            // The filter tree comes from the stored Develop info rather than the preset. The
            // preset contributes only parameter values.
            var developFilter = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(Common.Infrastructure.Enums.Filters.Develop));
            if (developFilter == null)
            {
                return;
            }

            // Effects from all Develop subfilters go into one flat list, so a develop effect is
            // matched to the preset by parameter name alone, at any depth. With no Develop filter
            // in the preset the list stays empty, and every develop parameter keeps its default.
            var developPreset = _presetUpdateData.Preset.Filters.FirstOrDefault(x => x.FilterType == Common.Infrastructure.Enums.Filters.Develop);
            var presetEffects = new List<IEffectDTO>();
                if (developPreset != null)
                {
                    developPreset.SubFilters?.ForEach(
                        x =>
                        {
                            presetEffects.AddRange(x.Effects);
                        });
                }


            if (_layer != null)
            {
                // The develop filter is inserted as the first child of the selected layer. Preset
                // filters added later use isFirstChild false.
                AddDevelopFilter(_layer, developFilter, presetEffects, _layer.ID, true);
            }
        }

        private void AddRenderOperation()
        {
            if (_presetUpdateData.CopyProcessing == null)
            {
                return;
            }

            var settings = _presetSettingsHelper.CreateRenderSettingForPreset(_presetUpdateData.ImageProcessingRect,
                _presetUpdateData.ImageProcessingSize);

            _processingManager.AddRenderOperationCopyProcessing(_presetUpdateData.CopyProcessing, settings);
        }

        /// <summary>
        /// Other renders on the same copy also fire this event. Only results of type
        /// PresetRendering release the waiting caller.
        /// </summary>
        private void PresetRenderFinished([NotNull] [ItemNotNull] IRenderResult result)
        {
            if (result.ProcessingType != ProcessingTypeEnum.PresetRendering)
            {
                return;
            }

            _presetImage = result.ImageCurrent.Image;
            _resetEventImageRender.Set();
        }

        /// <summary>
        /// Adds one filter layer under parentID and one effect per distinct effect name, then sets
        /// the parameters that differ from the defaults. After that it recurses into the child
        /// filters.
        /// </summary>
        private void AddFilter(
            ILayer layer, AdjustmentLayerInfo filter, IFilterDTO presetFilter, uint parentID)
        {
            if (!CanAddFilter(filter, presetFilter))
            {
                return;
            }

            var filterID = _presetUpdateData.NumberGenerator.GetNextID();

            _presetUpdateData.CopyProcessing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, false));

            // BlendNone means the preset gives no blend mode, so no blend operation is queued.
            if (presetFilter.BlendMode != BlendModeEnum.BlendNone)
            {
                _presetUpdateData.CopyProcessing.EnqueueOperation(new SetBlendModeOperation(filterID, presetFilter.BlendMode));
            }

            // The default effects for this layer type and raw state are grouped by effect name.
            // For example, entries A.p1, A.p2 and B.p1 give two groups, A and B, and so two
            // AddEffectOperations with two effect IDs. Each entry then becomes a parameter of its
            // group's effect.
            var group =
                filter.GetEffects(layer.LayerType, layer.IsRaw)
                    .ToList()
                    .GroupBy(p => p.EffectName, x => x);

            foreach (var effect in @group)
            {
                uint effectID = 0;
                if (_presetUpdateData.CopyProcessing != null)
                {
                    var effectName = effect.Key;
                    effectID = _presetUpdateData.NumberGenerator.GetNextID();
                    var operation = new AddEffectOperation(((Layer)layer).ImageSource, filterID, effectID, effectName, null);
                    _presetUpdateData.CopyProcessing.EnqueueOperation(operation);
                    effect.ToList().ForEach(
                        e =>
                            {
                                // Each default parameter is cloned before its value is
                                // overwritten. The preset value is looked up by ParamName only, so
                                // the first preset effect with that parameter name is used.
                                SetEffectValue(
                                    filterID,
                                    effectID,
                                    (IEffectDTO)e.Clone(),
                                    presetFilter.Effects.FirstOrDefault(x => x.ParamName == e.ParamName));
                            });
                }
            }

            if (filter.Child != null)
            {
                // Each child is paired with the preset subfilter of the same FilterType. When
                // there is none, GetFirstSubfilter returns null, and CanAddFilter rejects that
                // child and its whole subtree.
                filter.Child.ForEach(x => { if (x != null) AddFilter(layer, x, GetFirstSubfilter(x, presetFilter), filterID); });
            }
        }

        /// <summary>
        /// Rejects a missing filter info, a missing preset filter, a preset filter holding any
        /// effect from ListNoRenderEffects, and the Develop filter type.
        /// </summary>
        private bool CanAddFilter(AdjustmentLayerInfo filter, IFilterDTO presetFilter)
        { return filter != null && presetFilter != null && _presetUpdateData.CopyProcessing != null && !IsFilterConsistNoRenderEffect(presetFilter) && filter.FilterType != Common.Infrastructure.Enums.Filters.Develop; }

        [CanBeNull]
        private static IFilterDTO GetFirstSubfilter(
            [NotNull] AdjustmentLayerInfo filter, [NotNull] IFilterDTO presetFilter)
        {
            IFilterDTO result = null;

            var subFilters = presetFilter.SubFilters;
            if (subFilters != null)
            {
                result = subFilters.FirstOrDefault(subFilter => subFilter.FilterType == filter.FilterType);
            }

            return result;
        }

        /// <summary>
        /// Mirrors AddFilter for the develop tree, with differences: no enable, no-render or blend
        /// checks, the preset values come from the flattened list, and only the top call sets
        /// isFirstChild.
        /// </summary>
        private void AddDevelopFilter(
            ILayer layer,
            AdjustmentLayerInfo filter,
            List<IEffectDTO> presetEffects,
            uint parentID,
            bool isFirstChild = false)
        {
            if (_presetUpdateData.CopyProcessing == null)
            {
                return;
            }

            var filterID = _presetUpdateData.NumberGenerator.GetNextID();
            _presetUpdateData.CopyProcessing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, isFirstChild));
            var group =
                filter.GetEffects(layer.LayerType, layer.IsRaw)
                    .Cast<EffectDTO>()
                    .ToList()
                    .GroupBy(p => p.EffectName, x => x);

            foreach (var effect in @group)
            {
                uint effectID;
                if (_presetUpdateData.CopyProcessing != null)
                {
                    string effectName = effect.Key;
                    effectID = _presetUpdateData.NumberGenerator.GetNextID();
                    _presetUpdateData.CopyProcessing.EnqueueOperation(new AddEffectOperation(((Layer)layer).ImageSource, filterID, effectID, effectName, null));

                    effect.ToList().ForEach(
                        dto =>
                            {
                                SetEffectValue(
                                    filterID,
                                    effectID,
                                    (IEffectDTO)dto.Clone(),
                                    presetEffects.FirstOrDefault(x => x.ParamName == dto.ParamName));
                            });
                    // Lens-correction toggles come from the layer's own develop parameters, not
                    // from the preset. They are queued after the preset values, and within this
                    // effect they are the last operations.
                    SetDevelopParameters(layer, filterID, effectID, effectName);
                }
            }

            // Child filters reuse the same flat effect list and are attached under this filter's
            // new ID.
            filter.Child?.ForEach(x => { if (x != null) AddDevelopFilter(layer, x, presetEffects, filterID); });
        }

        private void SetDevelopParameters(ILayer layer, uint filterID, uint effectID, string effectName)
        {
            if (effectName != "MIPLLensCorrectionEffect")
            {
                return;
            }

            // The toggles hold 1 or 0, sent as floats because parameter values are floats.
            SetDevelopParameterValue(
                filterID, effectID, "AutoLensCorrectionOn", (float)layer.DevelopParameters.FixLensDistortion);
            SetDevelopParameterValue(
                filterID, effectID, "ChromaticAberrationOn", (float)layer.DevelopParameters.RemoveChromaticAberration);
            SetDevelopParameterValue(filterID, effectID, "DefringeOn", (float)layer.DevelopParameters.Defringe);
        }

        private void SetDevelopParameterValue(uint filterID, uint effectID, string parameterName, float value)
        {
            _presetUpdateData.CopyProcessing.EnqueueOperation(
                new SetEffectParameterOperation(filterID, effectID, parameterName, value, false));
        }

        /// <summary>
        /// Returns false for a null filter. Otherwise it returns true when any effect name in the
        /// filter appears in ListNoRenderEffects.
        /// </summary>
        private bool IsFilterConsistNoRenderEffect([CanBeNull] IFilterDTO filter)
        {
            var dtos = filter?.Effects.Cast<EffectDTO>().ToList();
            var group =
                dtos?.GroupBy(
                    p => p.EffectName,
                    x => x);
            if (group != null)
            {
                foreach (var e in @group)
                {
                    if (ListNoRenderEffects.Contains(e.Key))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Queues nothing when the preset has no matching parameter or reports it as unchanged.
        /// Otherwise it copies the preset value onto the cloned default and sends the converted
        /// value, followed by any optional data.
        /// </summary>
        private void SetEffectValue(
            uint filterID, uint effectID, IEffectDTO parameter, [CanBeNull] IEffectDTO presetParameter)
        {
            if (presetParameter == null || !((EffectDTO)presetParameter).IsEffectChanged())
            {
                return;
            }

            // If both arguments are the same object, the value is already in place.
            if (!ReferenceEquals(parameter, presetParameter))
            {
                ((EffectDTO)parameter).Value = presetParameter.Value;
            }

            // The value is sent in the form GetValue returns, not as the raw Value property.
            var value = ((IEffectMIPL)parameter).GetValue();
            _presetUpdateData.CopyProcessing.EnqueueOperation(
                new SetEffectParameterOperation(filterID, effectID, parameter.ParamName, value, false));

            switch (parameter.OptionalDataType)
            {
                case OptionalDataTypes.Texture:
                    {
                        // A texture path is swapped for a thumbnail beside it when one exists. For
                        // example, textures/wood.png becomes textures/wood_tumb.jpeg. The path is
                        // still passed on when it is empty or the file is missing.
                        var pathToPreset = presetParameter.OptionalData as string;
                        if (!string.IsNullOrEmpty(pathToPreset) && File.Exists(pathToPreset))
                        {
                            var thumbnailPath = Path.Combine(
                                Path.GetDirectoryName(pathToPreset),
                                Path.GetFileNameWithoutExtension(pathToPreset) + "_tumb.jpeg");
                            if (File.Exists(thumbnailPath))
                            {
                                pathToPreset = thumbnailPath;
                            }
                        }

                        _presetUpdateData.CopyProcessing.EnqueueOperation(
                            new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, pathToPreset));
                        break;
                    }

                // Tone and region data are passed through unchanged from the preset parameter.
                case OptionalDataTypes.Tones:
                case OptionalDataTypes.Regions:
                    _presetUpdateData.CopyProcessing.EnqueueOperation(
                        new SetOptionalDataParameterOperation(
                            filterID, effectID, parameter.ParamName, presetParameter.OptionalData));
                    break;

                // These types add no optional data. The parameter value queued above still
                // applies.
                case OptionalDataTypes.Memory:
                case OptionalDataTypes.MonochromeColors:
                default:
                    return;
            }
        }
    }
}
