/*
 * Builds the view model of one filter of the current layer, over a filter model of the filter's
 * type. A filter type without a view model of its own, such as HSL or the hidden develop filter,
 * gets the plain FilterViewModel that lists its settings.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.Filters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Factories
{
    /// <summary>
    /// Maps a filter's type to a pair of classes by switching on FilterType. Each case builds the
    /// model class for that type from the same three arguments and wraps it in the matching view
    /// model. Two HDR basic types share one pair. HSL and any type with no case of its own get the
    /// plain view model.
    /// </summary>
    public static class FactoryFilters
    {
        /// <summary>
        /// Every call builds a new model and view model, and nothing is cached. The DTO, group
        /// model and document go unchanged into the model's constructor. A null filter throws a
        /// NullReferenceException when FilterType is read.
        /// </summary>
        public static BaseFilterViewModel GetFilter(FiltersGroupModel filtersGroupModel, IFilterDTO filter, IImageDocument document)
        {
            // Each case pairs a model class and a view model class of the same name. A new filter
            // type needs its own case here, or it drops to the default and gets only generic
            // sliders.
            switch (filter.FilterType)
            {
                case Common.Infrastructure.Enums.Filters.ColorFilter:
                    return new ColorFilterViewModel(new ColorFilter(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.CrossProcessing:
                    return new CrossProcessingViewModel(new CrossProcessing(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.Curves:
                    return new CurvesViewModel(new Curves(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.Dehaze:
                    return new DehazeViewModel(new Dehaze(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.DenoiseLaplacian:
                    return new DenoiseLaplacianViewModel(new DenoiseLaplacian(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.DetailsEnhancer:
                    return new DetailsEnhancerViewModel(new DetailsEnhancer(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.DodgeBurn:
                    return new DodgeBurnViewModel(new DodgeBurn(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.Dramatic:
                    return new DramaticViewModel(new Dramatic(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.DynamicContrast:
                    return new DynamicContrastViewModel(new DynamicContrast(filter, filtersGroupModel, document));
                // Both enum values fall through to the same HDRBasic model and view model, so this
                // code treats the first HDR basic adjustment layer like any other HDR basic layer.
                case Common.Infrastructure.Enums.Filters.HDRBasicAdjustmentLayer:
                case Common.Infrastructure.Enums.Filters.HDRBasicFirstAdjustmentLayer:
                    return new HDRBasicViewModel(new HDRBasic(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.HDRToneLayer:
                    return new HDRToneLayerViewModel(new HDRToneLayer(filter, filtersGroupModel, document));
                // HSL keeps its own model class but uses the generic view model. That view model
                // shows sliders over the model's visible effects and rebuilds them whenever the
                // model raises VisibleEffectsChanged, which is how HSL switches between its
                // setting groups.
                case Common.Infrastructure.Enums.Filters.HSL:
                    return new FilterViewModel(new HSL(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.LUTMappingEffect:
                    return new LUTMappingEffectViewModel(new LUTMappingEffect(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.LensCorrection:
                    return new LensCorrectionViewModel(new LensCorrection(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.LensVignette:
                    return new LensVignetteViewModel(new LensVignette(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.QuickDenoise:
                    return new QuickDenoiseViewModel(new QuickDenoise(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.StructureLayer:
                    return new StructureLayerViewModel(new StructureLayer(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.StructureNew:
                    return new StructureNewViewModel(new StructureNew(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.TextureOverlay:
                    return new TextureOverlayViewModel(new TextureOverlay(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.Tone:
                    return new ToneViewModel(new Tone(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.TopBottomLighting:
                    return new TopBottomLightingViewModel(new TopBottomLighting(filter, filtersGroupModel, document));
                case Common.Infrastructure.Enums.Filters.Vignette:
                    return new VignetteViewModel(new Vignette(filter, filtersGroupModel, document));
                // Any type with no case above gets the base FilterModel. Its settings then come
                // only from the DTO's visible effects, each shown as a slider.
                default:
                    return new FilterViewModel(new FilterModel(filter, filtersGroupModel, document));
            }
        }
    }
}
