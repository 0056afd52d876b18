/*
 * LUT mapping: the LUT file (optional data with the file's name as its info), amount, contrast and
 * whether saturation is kept.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class LUTMappingEffect : FilterModel
    {
        public LUTMappingEffect(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public OptionalDataModel Texture => GetOptionalData("Texture");
        public EffectModel Amount => GetEffect("Amount");
        public EffectModel Contrast => GetEffect("Contrast");
        public EffectModel Saturation => GetEffect("Saturation");
    }
}
