/*
 * Names of the console's buttons. A Command message's Name must be one of these, written exactly;
 * CommandsHandler maps each to a command relay, an event or an effect reset. The Reset* names
 * reset the effect whose ParamName follows "Reset" (ResetExposure resets Exposure, ResetColorHue1
 * resets ColorHue1).
 */
namespace Common.Loupedeck.Enums
{
    public enum LoupedeckCommands
    {
        Export,
        Undo,
        Redo,
        FullScreen,
        BeforeAfter,
        ZoomIn,
        ZoomOut,
        ChangeZoomMode,

        ResetColorHue1,
        ResetColorHue2,
        ResetColorHue3,
        ResetColorHue4,
        ResetColorHue5,
        ResetColorHue6,
        ResetColorHue7,
        ResetColorHue8,
        ResetColorSat1,
        ResetColorSat2,
        ResetColorSat3,
        ResetColorSat4,
        ResetColorSat5,
        ResetColorSat6,
        ResetColorSat7,
        ResetColorSat8,
        ResetColorLum1,
        ResetColorLum2,
        ResetColorLum3,
        ResetColorLum4,
        ResetColorLum5,
        ResetColorLum6,
        ResetColorLum7,
        ResetColorLum8,

        ResetContrast,
        ResetExposure,
        ResetShadows,
        ResetWhites,
        ResetBlacks,
        ResetVibrance,
        ResetTint,
        ResetTemperature,
        ResetSaturation,
        ResetHighlights,
        ResetClarity,
        ResetColorContrast,
        ResetPolarizing,
        ResetHDRDenoise,

        ApplyDevelopPreset,
        ApplyPresetGroup,

        ModeHue,
        ModeSaturation,
        ModeLuminance,

        Brush,
        BrushApply,
        GradientMask,
        GradientApply,
        RadialMask,
        RadialApply,
        Crop,
        ApplyCrop,
        ResetCropSize
    }
}
