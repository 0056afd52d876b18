/*
 * Cross processing: the kind of processing, picked from a list, and its amount.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class CrossProcessing : FilterModel
    {
        public CrossProcessing(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public EffectModel EffectType => GetEffect("EffectType");
        public EffectModel Amount => GetEffect("Amount");
    }
}
