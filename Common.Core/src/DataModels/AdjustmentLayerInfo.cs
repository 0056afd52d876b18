/*
 * One filter of the filter catalogue, as FiltersInfo parses it: identifier, display names (the
 * raw one may be empty), filter type, the info picture name and text with the before and after
 * pictures, its default effects in three variants and its sub-filters. The normal variant is for
 * adjustment and plain filter use, the image variant for image layers and the raw variant for raw
 * images; GetEffects picks one, and a missing variant falls back to the normal one.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DTO;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    public class AdjustmentLayerInfo
    {
        private readonly List<EffectDTO> _effects;
        private readonly List<EffectDTO> _effectsImg;
        private readonly List<EffectDTO> _effectsRaw;

        public string InfoImageName { get; private set; }

        public string InfoDescription { get; private set; }

        public string Identifier { get; private set; }

        public string Name { get; private set; }

        public string NameRaw { get; private set; }

        public Common.Infrastructure.Enums.Filters FilterType { get; private set; }

        public BitmapSource OriginalImage { get; private set; }

        public BitmapSource ProcessedImage { get; private set; }

        /// <summary>
        /// Null when the catalogue gives the filter no sub-filters.
        /// </summary>
        public List<AdjustmentLayerInfo> Child { get; private set; }

        internal AdjustmentLayerInfo(string infoImageName, string infoDescription, string identifier,
            string name, string nameRaw, Common.Infrastructure.Enums.Filters filterType,
            BitmapSource originalImage, BitmapSource processedImage,
            List<EffectDTO> effects, List<EffectDTO> effectsImg, List<EffectDTO> effectsRaw,
            List<AdjustmentLayerInfo> child)
        {
            InfoImageName = infoImageName;
            InfoDescription = infoDescription;
            Identifier = identifier;
            Name = name;
            NameRaw = nameRaw;
            FilterType = filterType;
            OriginalImage = originalImage;
            ProcessedImage = processedImage;
            _effects = effects ?? new List<EffectDTO>();
            _effectsImg = effectsImg;
            _effectsRaw = effectsRaw;
            Child = child;
        }

        /// <summary>
        /// A raw image takes the raw variant, an image layer the image variant, and everything
        /// else, or a variant the catalogue does not give, the normal one. The list is new, the
        /// effects in it are the catalogue's own: callers clone an effect before changing it.
        /// </summary>
        internal List<EffectDTO> GetEffects(LayerTypeEnum layerType, bool isRaw)
        {
            if (isRaw && _effectsRaw != null)
            {
                return new List<EffectDTO>(_effectsRaw);
            }

            if (layerType == LayerTypeEnum.Image && _effectsImg != null)
            {
                return new List<EffectDTO>(_effectsImg);
            }

            return new List<EffectDTO>(_effects);
        }
    }
}
