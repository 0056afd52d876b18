/*
 * The HDR tone filter: highlights, shadows, whites and blacks.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Has the same four tone settings as HDRBasic. It derives from FilterModel directly, so it has
    /// no temperature, tint or picker.
    /// </summary>
    public class HDRToneLayer : FilterModel
    {
        public HDRToneLayer(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Each getter searches the effect list by name on every read instead of caching the
        /// result.
        /// </summary>
        public EffectModel Highlights => GetEffect("Highlights");
        public EffectModel Shadows => GetEffect("Shadows");
        public EffectModel Whites => GetEffect("Whites");
        public EffectModel Blacks => GetEffect("Blacks");
    }
}
