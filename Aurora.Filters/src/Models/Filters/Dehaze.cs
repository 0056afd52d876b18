/*
 * Dehaze: its amount.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Adds no state of its own; its one setting lives in the base class's effect list, which the
    /// constructor builds once.
    /// </summary>
    public class Dehaze : FilterModel
    {
        public Dehaze(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public EffectModel Amount => GetEffect("Amount");
    }
}
