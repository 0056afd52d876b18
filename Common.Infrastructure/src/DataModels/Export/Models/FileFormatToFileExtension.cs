/*
 * Maps each export file format to the extension appended to export paths: .jpg, .jp2, .png, .tif,
 * .psd or .pdf.
 */
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Infrastructure.DataModels.Export.Models
{
    public static class FileFormatToFileExtension
    {
        public static string GetFileExtension(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.JPEG:
                    return ".jpg";
                case FileFormats.JPEG_2000:
                    return ".jp2";
                case FileFormats.PNG:
                    return ".png";
                case FileFormats.TIFF:
                    return ".tif";
                case FileFormats.PSD:
                    return ".psd";
                case FileFormats.PDF:
                    return ".pdf";
                // An unmapped format gives an empty string, so ExportParameters builds a path with
                // no extension instead of failing.
                default:
                    return string.Empty;
            }
        }
    }
}
