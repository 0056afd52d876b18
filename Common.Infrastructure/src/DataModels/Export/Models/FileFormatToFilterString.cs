/*
 * Turns an export file format into the filter text for a file dialog, pairing a description with
 * that format's extension pattern.
 */
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Infrastructure.DataModels.Export.Models
{
    public static class FileFormatToFilterString
    {
        public static string GetFilterString(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.JPEG:
                    return "JPG files (*.jpg) | *.jpg";
                case FileFormats.PNG:
                    return "PNG files (*.png) | *.png";
                case FileFormats.TIFF:
                    return "TIFF files (*.tif;*.tiff) | *.tif;*.tiff";
                case FileFormats.JPEG_2000:
                    return "JPEG2000 files (*.jp2) | *.jp2";
                case FileFormats.PSD:
                    return "PSD files (*.psd) | *.psd";
                case FileFormats.PDF:
                    return "PDF files (*.pdf) | *.pdf";
                // Any format without its own case gets the all-files pattern instead of an
                // exception.
                default:
                    return "All files (*.*) | *.*";
            }
        }
    }
}
