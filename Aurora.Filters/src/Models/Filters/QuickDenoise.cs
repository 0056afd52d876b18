/*
 * Quick denoise: amount, smoothness and boost.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// A plain set of three named settings over the base effect list, with no state of its own.
    /// </summary>
    public class QuickDenoise : FilterModel
    {
        public QuickDenoise(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Each getter does a linear search of the effect list by parameter name. If a sub-filter
        /// repeats a name, the first match wins.
        /// </summary>
        public EffectModel Amount => GetEffect("Amount");
        public EffectModel Smooth => GetEffect("Smooth");
        public EffectModel Boost => GetEffect("Boost");
    }
}
