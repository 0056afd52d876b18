/*
 * The dramatic filter: amount, contrast, local contrast, brightness and saturation.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Holds no fields. SetDTO keeps the same model objects in the base list, so a reference taken
    /// from one of these getters still points at that list entry after a refresh.
    /// </summary>
    public class Dramatic : FilterModel
    {
        public Dramatic(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively, because GetEffect compares the strings
        /// with ==.
        /// </summary>
        public EffectModel Amount => GetEffect("Amount");
        public EffectModel Contrast => GetEffect("Contrast");
        public EffectModel LocalContrast => GetEffect("LocalContrast");
        public EffectModel Brightness => GetEffect("Brightness");
        public EffectModel Saturation => GetEffect("Saturation");
    }
}
