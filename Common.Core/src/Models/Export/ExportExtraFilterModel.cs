/*
 * Builds a filter description from the loaded filter catalogue using values supplied by the
 * caller, then turns it into queued processing operations on a layer. CreateFilter runs first, and
 * its result is the input to AddFilterToProcessing. The injected number generator supplies the
 * IDs: one per filter and one per effect.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Operations.Layers;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Models.Export
{
    internal class ExportExtraFilterModel
    {
        INumberGeneratorService _numberGenerator;

        public ExportExtraFilterModel(INumberGeneratorService numberGenerator)
        {
            _numberGenerator = numberGenerator;
        }

        /// <summary>
        /// Returns null when no values are given or when no top-level catalogue entry has this
        /// identifier. The DTO starts from the catalogue's normal effect parameters, and GetEffects
        /// replaces their values.
        /// </summary>
        internal IFilterDTO CreateFilter(string filterName, List<KeyValuePair<string, double>> effectParamsValues)
        {
            if (effectParamsValues == null)
            {
                return null;
            }
            var filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfoByFilterName(filterName);
            if (filterInfo == null)
            {
                return null;
            }
            var newFilterDto = new FilterDTO(filterInfo.Identifier.ToFilterNamesEnum(),
                    filterInfo.Name,
                    0,
                    0,
                    false,
                    0);
            var effects = filterInfo.GetEffects(LayerTypeEnum.Normal, false);
            newFilterDto.Effects = GetEffects(effects, effectParamsValues);
            return newFilterDto;
        }

        /// <summary>
        /// Queues, in this order: the filter layer under parentID, its blend mode when that is not
        /// Normal, and then, for each effect, an add-effect operation followed by that effect's
        /// parameter updates. Each effect must exist before its parameters are set. layer must be a
        /// Layer, because its ImageSource is read through a cast. A null filter or processing
        /// queues nothing.
        /// </summary>
        internal void AddFilterToProcessing(IProcessing processing, ILayer layer, IFilterDTO filter, uint parentID)
        {
            if (filter == null)
            {
                return;
            }
            if (processing == null)
            {
                return;
            }

            // add filter to processing list
            uint filterID = _numberGenerator.GetNextID();
            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, false));

            if (filter.BlendMode != BlendModeEnum.Normal)
            {
                processing.EnqueueOperation(new SetBlendModeOperation(filterID, filter.BlendMode));
            }

            // add parameters list to processing list
            foreach (var item in filter.Effects.Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName, x => x))
            {
                if (processing != null)
                {
                    uint effectID = _numberGenerator.GetNextID();
                    processing.EnqueueOperation(new AddEffectOperation(((Layer)layer).ImageSource, filterID, effectID, item.Key, null));
                    item.ToList().ForEach(parameter =>
                    {
                        SetEffectValue(processing, filterID, effectID, (IEffectDTO)parameter.Clone(), parameter);
                    });
                }
            }
        }

        /// <summary>
        /// Parameters are grouped by effect name, keeping their order within each group. A
        /// parameter missing from effectParamsValues gets 0, because FirstOrDefault yields a
        /// default pair. For example, values given only for "Amount" leave every other parameter at
        /// 0.
        /// </summary>
        private List<IEffectDTO> GetEffects(List<EffectDTO> effectsDTO, List<KeyValuePair<string, double>> effectParamsValues)
        {
            var resultList = new List<IEffectDTO>();
            foreach (var effect in effectsDTO.GroupBy(p => p.EffectName, x => x))
            {
                var effectValues = CommonWrapper.GetEffectParameters(effect.Key);
                foreach (var item in effect)
                {
                    var newItem = (EffectDTO)item.Clone();
                    var data = effectParamsValues.FirstOrDefault(x => x.Key == newItem.ParamName);
                    SetEffectDTOValue(newItem, data.Value);
                    resultList.Add(newItem);
                }
            }
            return resultList;
        }

        private void SetEffectDTOValue(EffectDTO parameter, double value)
        {
            parameter.Value = value;
        }

        /// <summary>
        /// parameter is a clone of newParameter (see the caller), so the value copy keeps the two
        /// equal. Parameters that IsEffectChanged reports as unchanged are skipped. The value sent
        /// is taken from the parameter's IEffectMIPL form. Color-picker, perspective and curve
        /// parameters also send their optional data in a second operation.
        /// </summary>
        private void SetEffectValue(IProcessing processing, uint filterID, uint effectID, IEffectDTO parameter, IEffectDTO newParameter)
        {
            if (newParameter == null)
            {
                return;
            }
            if (!((EffectDTO)newParameter).IsEffectChanged())
            {
                return;
            }
            if (parameter != newParameter)
            {
                ((EffectDTO)parameter).Value = newParameter.Value;
            }
            processing.EnqueueOperation(new SetEffectParameterOperation(filterID, effectID, parameter.ParamName, ((IEffectMIPL)parameter).GetValue(), false));
            if (parameter.OptionalDataType == OptionalDataTypes.ColorPicker
                || parameter.OptionalDataType == OptionalDataTypes.Perspective || parameter.OptionalDataType == OptionalDataTypes.Curve)
            {
                processing.EnqueueOperation(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, newParameter.OptionalData));
            }
        }
    }
}
