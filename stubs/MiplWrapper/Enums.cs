/*
 * Stand-in for the image engine's enums (MiplWrapper), declared for this program with the members
 * it names. Where the program names one mode two ways, both names share one value.
 */
namespace MiplWrapper
{
    public enum BlendModeEnum
    {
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
        PinLight = BlendPinLight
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
