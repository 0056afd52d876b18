/*
 * Stand-in for the image engine's enums (MiplWrapper), declared for this program with the members
 * it names. Where the program names one mode two ways, both names share one value.
 */
using System;

namespace MiplWrapper
{
    /// <summary>
    /// BlendNone (-1) is "no blend mode given" and no mode of its own.
    /// </summary>
    public enum BlendModeEnum
    {
        BlendNone = -1,
        BlendNormal,
        BlendMultiply,
        BlendColorBurn,
        BlendLinearBurn,
        BlendScreen,
        BlendOverlay,
        BlendSoftLight,
        BlendHardLight,
        BlendPinLight,
        BlendDarken,
        BlendLighten,
        BlendDifference,
        BlendSubtract,
        BlendLuminosity,
        BlendHue,
        BlendColor,
        ColorBurn = BlendColorBurn,
        LinearBurn = BlendLinearBurn,
        HardLight = BlendHardLight,
        PinLight = BlendPinLight,
        Normal = BlendNormal,
        MIPL_BLEND_NORMAL = BlendNormal,
        Hue = BlendHue
    }

    public enum BrushModeEnum
    {
        Fill,
        Clear
    }

    public enum MiplImageLoadStateEnum
    {
        Error,
        Thumbnail,
        Quarter,
        Full
    }

    /// <summary>
    /// Flags for opening an image; the program passes them as a number.
    /// </summary>
    [Flags]
    public enum ImageOpenFlagWrapper
    {
    }

    /// <summary>
    /// Result of checking the files chosen for an HDR merge.
    /// </summary>
    public enum HDRPathesErrorEnum
    {
        Ok = 0,
        NoFilesToOpen = 1,
        Permission3Images = 2,
        PermissionNoRaw = 3,
        NotRecognizedFileFormat = 4,
        DifferentExtensions = 5,
        DifferentSize = 6,
        DifferentOrientation = 7,
        DifferentDepth = 8,
        Warn = 9,
        WarnSetSingleMode = 10
    }

    /// <summary>
    /// The eight EXIF orientations by their numbers; Undefined is 0.
    /// </summary>
    public enum ImageOrientationEnum
    {
        Undefined = 0,
        Top = 1,
        TopMirrored = 2,
        Bottom = 3,
        BottomMirrored = 4,
        LeftMirrored = 5,
        Right = 6,
        RightMirrored = 7,
        Left = 8
    }

    public enum ImageMappingModes
    {
        Blend,
        FillImage,
        StretchBothSides
    }

    public enum ExportFileTypeEnum
    {
        JPEG,
        JPEG2000,
        PNG,
        TIFF,
        PSD,
        PDF
    }

    public enum ExportCompressionTypeEnum
    {
        CompressionNone,
        CompressionLZW,
        CompressionPackBits
    }

    public enum ResolutionUnitsEnum
    {
        ResolutionPixelPerInch,
        ResolutionPixelPerCentimetre
    }

    public enum ColorProfileEnum
    {
        sRGB,
        AdobeRGB,
        ProPhotoRGB
    }
}
