/*
 * The vignette: amount, size, roundness, feather and inner brightness.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Five settings read by name from the base effect list; the class adds no state, events or
    /// behaviour of its own.
    /// </summary>
    public class Vignette : FilterModel
    {
        public Vignette(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Null comes back for any name that the filter and its sub-filters lack, so callers must
        /// allow for it.
        /// </summary>
        public EffectModel Amount => GetEffect("Amount");
        public EffectModel Size => GetEffect("Size");
        public EffectModel Roundness => GetEffect("Roundness");
        public EffectModel Feather => GetEffect("Feather");
        public EffectModel InnerBrightness => GetEffect("InnerBrightness");
    }
}
