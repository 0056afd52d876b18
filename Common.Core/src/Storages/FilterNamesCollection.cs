/*
 * The one table between filter types and the identifier strings that stand for them in the
 * filter catalogue (EffectsInfo.plist), in workspaces, in presets and in saved documents. Every
 * writer turns a type into its identifier here and every reader turns it back here, so what is
 * saved reads back as the same type. A type's identifier is its member name, except Sharpening,
 * whose catalogue identifier is MicroSharpnessAdjustmentLayer. Names that are other names of a
 * member (RAWDevelop, LUT, CKF, ...) share that member's identifier. An unknown identifier gives
 * Filters.None, and None gives an empty identifier.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    public static class FilterNamesCollection
    {
        private static readonly Dictionary<Filters, string> _identifiers = new Dictionary<Filters, string>
        {
            { Filters.AdjustableGradient, "AdjustableGradient" },
            { Filters.AdvancedContrast, "AdvancedContrast" },
            { Filters.BiColorToning, "BiColorToning" },
            { Filters.BrightnessContrast, "BrightnessContrast" },
            { Filters.BWConversion, "BWConversion" },
            { Filters.ChannelMixer, "ChannelMixer" },
            { Filters.Clarity, "Clarity" },
            { Filters.ColorFilter, "ColorFilter" },
            { Filters.ColorBalance, "ColorBalance" },
            { Filters.ColorContrast, "ColorContrast" },
            { Filters.ColorTemperature, "ColorTemperature" },
            { Filters.CrossProcessing, "CrossProcessing" },
            { Filters.Curves, "Curves" },
            { Filters.DenoiseColor, "DenoiseColor" },
            { Filters.DenoiseCoarse, "DenoiseCoarse" },
            { Filters.DenoiseDetails, "DenoiseDetails" },
            { Filters.Denoise, "Denoise" },
            { Filters.DenoiseStructure, "DenoiseStructure" },
            { Filters.DEVELOP, "DEVELOP" },
            { Filters.Dehaze, "Dehaze" },
            { Filters.DetailsEnhancer, "DetailsEnhancer" },
            { Filters.Dramatic, "Dramatic" },
            { Filters.Exposure, "Exposure" },
            { Filters.Fog, "Fog" },
            { Filters.FoliageEnhancer, "FoliageEnhancer" },
            { Filters.GoldenHour, "GoldenHour" },
            { Filters.Grain, "Grain" },
            { Filters.HighKey, "HighKey" },
            { Filters.HighlightsShadows, "HighlightsShadows" },
            { Filters.HSL, "HSL" },
            { Filters.ImageRadiance, "ImageRadiance" },
            { Filters.Microstructure, "Microstructure" },
            { Filters.OrtonEffect, "OrtonEffect" },
            { Filters.PhotoFilter, "PhotoFilter" },
            { Filters.PolarizingFilter, "PolarizingFilter" },
            { Filters.RemoveColorCast, "RemoveColorCast" },
            { Filters.SaturationVibrance, "SaturationVibrance" },
            { Filters.Sharpening, "MicroSharpnessAdjustmentLayer" },
            { Filters.SoftFocus, "SoftFocus" },
            { Filters.SoftGlow, "SoftGlow" },
            { Filters.SplitColorWarmth, "SplitColorWarmth" },
            { Filters.SplitToning, "SplitToning" },
            { Filters.Structure, "Structure" },
            { Filters.TextureOverlay, "TextureOverlay" },
            { Filters.Tone, "Tone" },
            { Filters.TopBottomLighting, "TopBottomLighting" },
            { Filters.Vignette, "Vignette" },
            { Filters.DynamicContrast, "DynamicContrast" },
            { Filters.HistogramEqualization, "HistogramEqualization" },
            { Filters.HDRToneMapping, "HDRToneMapping" },
            { Filters.HDRToneLayer, "HDRToneLayer" },
            { Filters.HDRColor, "HDRColor" },
            { Filters.HMSFilter, "HMSFilter" },
            { Filters.NoiselessEffect, "NoiselessEffect" },
            { Filters.QuickDenoise, "QuickDenoise" },
            { Filters.SmoothArea, "SmoothArea" },
            { Filters.StructureLayer, "StructureLayer" },
            { Filters.StructureNew, "StructureNew" },
            { Filters.Details, "Details" },
            { Filters.DodgeBurn, "DodgeBurn" },
            { Filters.DenoiseLaplacian, "DenoiseLaplacian" },
            { Filters.HDRStructureLayer, "HDRStructureLayer" },
            { Filters.HDRDetails, "HDRDetails" },
            { Filters.LensCorrection, "LensCorrection" },
            { Filters.LensVignette, "LensVignette" },
            { Filters.DevelopAdjustmentLayer, "DevelopAdjustmentLayer" },
            { Filters.HDRBasicFirstAdjustmentLayer, "HDRBasicFirstAdjustmentLayer" },
            { Filters.HDRBasicAdjustmentLayer, "HDRBasicAdjustmentLayer" },
            { Filters.DodgeBurnOverlayLayer, "DodgeBurnOverlayLayer" },
            { Filters.DodgeBurnWhiteLayer, "DodgeBurnWhiteLayer" },
            { Filters.DodgeBurnBlackLayer, "DodgeBurnBlackLayer" },
            { Filters.ExposureEffectAdjustmentLayer, "ExposureEffectAdjustmentLayer" },
            { Filters.ContrastAdjustmentLayer, "ContrastAdjustmentLayer" },
            { Filters.ClarityAdjustmentLayer, "ClarityAdjustmentLayer" },
            { Filters.DynBrightnessEffectHDRAdjustmentLayer, "DynBrightnessEffectHDRAdjustmentLayer" },
            { Filters.HighlightsEffectHDRAdjustmentLayer, "HighlightsEffectHDRAdjustmentLayer" },
            { Filters.BlackWhiteEffectAdjustmentLayer, "BlackWhiteEffectAdjustmentLayer" },
            { Filters.ClarityNewAdjustmentLayer, "ClarityNewAdjustmentLayer" },
            { Filters.BrillianceWarmthEffect, "BrillianceWarmthEffect" },
            { Filters.DevelopAdjustmentSubLayer, "DevelopAdjustmentSubLayer" },
            { Filters.BlacksWhitesEffectSubLayer, "BlacksWhitesEffectSubLayer" },
            { Filters.ClarityLayerSubLayer, "ClarityLayerSubLayer" },
            { Filters.RawDevelopAdjustmentSubLayer, "RawDevelopAdjustmentSubLayer" },
            { Filters.LensCorrectionAdjustmentSubLayer, "LensCorrectionAdjustmentSubLayer" },
            { Filters.LUTMappingEffect, "LUTMappingEffect" },
            { Filters.HueShiftEffect, "HueShiftEffect" },
            { Filters.SunLightRaysEffect, "SunLightRaysEffect" },
            { Filters.FadeEffect, "FadeEffect" },
            { Filters.BlacksWhitesEffect, "BlacksWhitesEffect" },
            { Filters.DodgeBurnWithColor, "DodgeBurnWithColor" },
            { Filters.MaterialGraph, "MaterialGraph" },
            { Filters.SceMask, "SceMask" },
            { Filters.SceModernMask, "SceModernMask" },
            { Filters.LayerAdjustments, "LayerAdjustments" },
        };

        private static readonly Dictionary<string, Filters> _filters = _identifiers.ToDictionary(pair => pair.Value, pair => pair.Key);

        /// <summary>
        /// Example: "MicroSharpnessAdjustmentLayer" gives Filters.Sharpening; null, an empty or an
        /// unknown identifier gives Filters.None. The match is exact.
        /// </summary>
        public static Filters ToFilterNamesEnum(this string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return Filters.None;
            }

            return _filters.TryGetValue(identifier, out var filter) ? filter : Filters.None;
        }

        /// <summary>
        /// The catalogue identifier of the filter type, e.g. Filters.RAWDevelop gives
        /// "DevelopAdjustmentLayer".
        /// </summary>
        public static string ToFiltersName(this Filters filter)
        {
            return _identifiers.TryGetValue(filter, out var identifier) ? identifier : string.Empty;
        }

        /// <summary>
        /// The identifier a document or preset stores for the filter type; the same as
        /// ToFiltersName, so stored identifiers are catalogue identifiers.
        /// </summary>
        public static string ToString(Filters filter)
        {
            return ToFiltersName(filter);
        }
    }
}
