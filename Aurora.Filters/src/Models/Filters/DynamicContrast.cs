/*
 * Dynamic contrast: its boost.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class DynamicContrast : FilterModel
    {
        public DynamicContrast(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Boost is found by name on every read. If neither the filter nor its sub-filters has an
        /// effect named Boost, the getter returns null.
        /// </summary>
        public EffectModel Boost => GetEffect("Boost");
    }
}
