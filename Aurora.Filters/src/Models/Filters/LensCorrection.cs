/*
 * Lens correction: the transform (vertical and horizontal perspective, rotation, scale, aspect
 * and offsets) and the optical corrections (distortion, red and blue chromatic aberration and
 * vignette). It also shows or hides the grid lines over the image.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class LensCorrection : FilterModel
    {
        public LensCorrection(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public EffectModel Vertical => GetEffect("Vertical");
        public EffectModel Horizontal => GetEffect("Horizontal");
        public EffectModel Rotate => GetEffect("Rotate");
        public EffectModel Scale => GetEffect("Scale");
        public EffectModel Aspect => GetEffect("Aspect");
        public EffectModel OffsetX => GetEffect("OffsetX");
        public EffectModel OffsetY => GetEffect("OffsetY");
        public EffectModel Distortion => GetEffect("Distortion");
        public EffectModel ChromaticAberrationR => GetEffect("ChromaticAberrationR");
        public EffectModel ChromaticAberrationB => GetEffect("ChromaticAberrationB");
        public EffectModel Vignette => GetEffect("Vignette");

        public void ShowOrHideGridLines(bool isShow)
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowGridLines>().Publish(isShow);
        }
    }
}
