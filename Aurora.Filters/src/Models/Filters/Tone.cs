/*
 * The tone filter: exposure, contrast, smart tone, highlights, shadows, whites and blacks.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Has the same seven tone settings as HDRBasic. It derives from FilterModel directly, so it
    /// has no temperature, tint or picker.
    /// </summary>
    public class Tone : FilterModel
    {
        public Tone(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Each lookup walks the filter's own effects first, then each sub-filter's effects. It
        /// returns the first name match, or null.
        /// </summary>
        public EffectModel Exposure => GetEffect("Exposure");
        public EffectModel Contrast => GetEffect("Contrast");
        public EffectModel SmartTone => GetEffect("SmartTone");
        public EffectModel Highlights => GetEffect("Highlights");
        public EffectModel Shadows => GetEffect("Shadows");
        public EffectModel Whites => GetEffect("Whites");
        public EffectModel Blacks => GetEffect("Blacks");
    }
}
