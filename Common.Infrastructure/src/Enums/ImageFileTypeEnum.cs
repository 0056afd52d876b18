/*
 * Image file kinds, numbered from BMP at 0 to RAW at 8.
 */
namespace Common.Infrastructure.Enums
{
	public enum ImageFileTypeEnum
	{
		BMP = 0,
		JPEG = 1,
        JPEG2000 = 2,
        PNG = 3,
        PSD = 4,
        TIFF = 5,
        OpenEXR = 6,
        HEIF = 7,
        RAW = 8,
	}
}
