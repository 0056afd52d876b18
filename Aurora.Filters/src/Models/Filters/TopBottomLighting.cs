/*
 * Top and bottom lighting: top, bottom, blend, horizontal shift and rotation.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class TopBottomLighting : FilterModel
    {
        public TopBottomLighting(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// Each getter is evaluated again on every read; a name that is not there gives null.
        /// </summary>
        public EffectModel Top => GetEffect("Top");
        public EffectModel Bottom => GetEffect("Bottom");
        public EffectModel Blend => GetEffect("Blend");
        /// <summary>
        /// HorizontalShift reads the effect whose parameter name is Shift. Because the two names
        /// differ, this string is the one that must match the document.
        /// </summary>
        public EffectModel HorizontalShift => GetEffect("Shift");
        public EffectModel Rotation => GetEffect("Rotation");
    }
}
