/*
 * Numeric identifiers for filters, effects and adjustment layers. Each member has an explicit
 * number starting at 1, so a member's value never shifts when others are added or moved in source.
 * default(Filters) is 0, None, which stands for an identifier the catalogue does not know.
 */
namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// use in command managers
	/// </summary>
    public enum Filters
    {
        /// <summary>
        /// Members 1 to 47 run roughly alphabetically, but some neighbours do not, such as
        /// ColorFilter at 8 before ColorBalance at 9.
        /// </summary>
        AdjustableGradient      = 1,
        AdvancedContrast        = 2,
        BiColorToning           = 3,
        BrightnessContrast      = 4,
        BWConversion            = 5,
        ChannelMixer            = 6,
        Clarity                 = 7,
        ColorFilter             = 8,
        ColorBalance            = 9,
        ColorContrast           = 10,
        ColorTemperature        = 11,
        CrossProcessing         = 12,
        Curves                  = 13,
        /// <summary>
        /// Denoise variants sit at 14 to 18, with QuickDenoise at 55 and DenoiseLaplacian at 61
        /// further down.
        /// </summary>
        DenoiseColor            = 14,
        DenoiseCoarse           = 15,
        DenoiseDetails          = 16,
        Denoise                 = 17,
        DenoiseStructure        = 18,
        DEVELOP                 = 19,
        Dehaze                  = 20,
        DetailsEnhancer         = 21,
        Dramatic                = 22,
        Exposure                = 23,
        Fog                     = 24,
        FoliageEnhancer         = 25,
        GoldenHour              = 26,
        Grain                   = 27,
        HighKey                 = 28,
        HighlightsShadows       = 29,
        HSL                     = 30,
        ImageRadiance           = 31,
        Microstructure          = 32,
        OrtonEffect             = 33,
        PhotoFilter             = 34,
        PolarizingFilter        = 35,
        RemoveColorCast         = 36,
        SaturationVibrance      = 37,
        Sharpening              = 38,
        SoftFocus               = 39,
        SoftGlow                = 40,
        SplitColorWarmth        = 41,
        SplitToning             = 42,
        Structure               = 43,
        TextureOverlay          = 44,
        Tone                    = 45,
        TopBottomLighting       = 46,
        Vignette                = 47,
        /// <summary>
        /// From 48 on, the values follow no alphabetical order, and look-alike names have different
        /// numbers: Structure is 43, StructureLayer 57 and StructureNew 58, and DetailsEnhancer is
        /// 21, Details 59 and HDRDetails 63.
        /// </summary>
        DynamicContrast         = 48,
        HistogramEqualization   = 49,
        HDRToneMapping          = 50,
        HDRToneLayer            = 51,
        HDRColor                = 52,
        HMSFilter               = 53,
        NoiselessEffect         = 54,
        QuickDenoise            = 55,
        SmoothArea              = 56,
        StructureLayer          = 57,
        StructureNew            = 58,
        Details                 = 59,
        DodgeBurn               = 60,
        DenoiseLaplacian        = 61,
        HDRStructureLayer       = 62,
        HDRDetails              = 63,
        LensCorrection          = 64,
        LensVignette            = 65,
        /// <summary>
        /// Names ending in Layer run from 66 to 78, then 79 breaks the run before the SubLayer
        /// names at 80 to 84; earlier layer names sit at 51, 57 and 62.
        /// </summary>
        DevelopAdjustmentLayer  = 66,
        HDRBasicFirstAdjustmentLayer    = 67,
        HDRBasicAdjustmentLayer         = 68,
        DodgeBurnOverlayLayer           = 69,
        DodgeBurnWhiteLayer             = 70,
        DodgeBurnBlackLayer             = 71,
        ExposureEffectAdjustmentLayer   = 72,
        ContrastAdjustmentLayer         = 73,
        ClarityAdjustmentLayer          = 74,
        DynBrightnessEffectHDRAdjustmentLayer = 75,
        HighlightsEffectHDRAdjustmentLayer  = 76,
        BlackWhiteEffectAdjustmentLayer = 77,

        ClarityNewAdjustmentLayer       = 78,
        BrillianceWarmthEffect          = 79,
        DevelopAdjustmentSubLayer           = 80,
        BlacksWhitesEffectSubLayer          = 81,
        ClarityLayerSubLayer                = 82,
        RawDevelopAdjustmentSubLayer        = 83,
        LensCorrectionAdjustmentSubLayer    = 84,
        /// <summary>
        /// Members 85 to 89 end in Effect, and BlacksWhitesEffect at 89 is separate from
        /// BlacksWhitesEffectSubLayer at 81. The next free value is 90.
        /// </summary>
        LUTMappingEffect                = 85,
        HueShiftEffect                  = 86,
        SunLightRaysEffect              = 87,
        FadeEffect                      = 88,
        BlacksWhitesEffect              = 89,
        /// <summary>
        /// Filters the code names without a member of their own above: 90 to 94, and None at 0
        /// for an identifier the filter catalogue does not know.
        /// </summary>
        DodgeBurnWithColor              = 90,
        MaterialGraph                   = 91,
        SceMask                         = 92,
        SceModernMask                   = 93,
        LayerAdjustments                = 94,
        None                            = 0,
        /// <summary>
        /// Other names the code uses for the members above, with the same values: the develop
        /// filter whose sub-filters carry the raw and lens switches, the dodge-and-burn black and
        /// white layers and their group, and the lens, LUT, texture, curve, sun rays and white
        /// balance filters.
        /// </summary>
        RAWDevelop                      = DevelopAdjustmentLayer,
        Develop                         = DevelopAdjustmentLayer,
        AdjustmentLayer                 = DevelopAdjustmentLayer,
        LensDistortionExpertCorrections = DevelopAdjustmentLayer,
        FilterDodgeBurn                 = DodgeBurn,
        BlackAndWhite                   = DodgeBurnOverlayLayer,
        BlackFilter                     = DodgeBurnBlackLayer,
        WhiteFilter                     = DodgeBurnWhiteLayer,
        LensCorrections                 = LensCorrection,
        LUT                             = LUTMappingEffect,
        Lut                             = LUTMappingEffect,
        CKF                             = LUTMappingEffect,
        Texture                         = TextureOverlay,
        FilmCurve                       = Curves,
        SunRays                         = SunLightRaysEffect,
        WhiteBalance                    = ColorTemperature,
    }
}
