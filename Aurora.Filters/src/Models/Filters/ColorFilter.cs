/*
 * The colour filter: saturation, vibrance and colour contrast.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Each setting is looked up again on every read through GetEffect, which returns the first
    /// effect with that parameter name, or null when the filter has none.
    /// </summary>
    public class ColorFilter : FilterModel
    {
        public ColorFilter(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public EffectModel Saturation => GetEffect("Saturation");
        public EffectModel Vibrance => GetEffect("Vibrance");
        public EffectModel ColorContrast => GetEffect("ColorContrast");
    }
}
