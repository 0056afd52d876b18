/*
 * Texture overlay: the texture file (optional data), amount, zoom, whether the aspect ratio is kept
 * and horizontal and vertical flips.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class TextureOverlay : FilterModel
    {
        public TextureOverlay(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public OptionalDataModel Texture => GetOptionalData("Texture");
        public EffectModel Amount => GetEffect("Amount");
        public EffectModel Zoom => GetEffect("Zoom");
        public EffectModel KeepAspectRatio => GetEffect("KeepAspectRatio");
        public EffectModel FlipH => GetEffect("FlipH");
        public EffectModel FlipV => GetEffect("FlipV");
    }
}
