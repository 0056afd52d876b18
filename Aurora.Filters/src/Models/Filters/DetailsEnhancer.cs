/*
 * The details enhancer: small, medium and large details, highlight protection and masking.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Adds no state of its own; every setting lives in the base class's effect list, which the
    /// constructor builds once.
    /// </summary>
    public class DetailsEnhancer : FilterModel
    {
        public DetailsEnhancer(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Each getter returns the first effect whose parameter name matches. The search covers the
        /// filter's own effects before its sub-filters' effects. A name that is not there gives
        /// null.
        /// </summary>
        public EffectModel SmallDetails => GetEffect("SmallDetails");
        public EffectModel MediumDetails => GetEffect("MediumDetails");
        public EffectModel LargeDetails => GetEffect("LargeDetails");
        public EffectModel HighlightsProtection => GetEffect("HighlightsProtection");
        public EffectModel Masking => GetEffect("Masking");
    }
}
