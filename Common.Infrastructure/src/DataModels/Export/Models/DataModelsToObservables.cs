/*
 * Builds the option lists for the export-settings pickers, each pairing an enum value with its
 * display label in the order the picker shows them. Every call creates a new ObservableCollection,
 * so a caller can change its own copy without affecting other callers. File format and colour
 * depth labels are fixed strings. The other lists pass their labels through Translate when the
 * call is made, so a list built earlier keeps the labels it got at that time.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Localizer.Helpers;

namespace Common.Infrastructure.DataModels.Export.Models
{
    public static class DataModelsToObservables
    {
        /// <summary>
        /// PSD is labelled Photoshop and JPEG_2000 is labelled JPEG-2000; none of these labels go
        /// through Translate.
        /// </summary>
        public static ObservableCollection<KeyValuePair<FileFormats, string>> GetFileFormats()
        {
            ObservableCollection<KeyValuePair<FileFormats, string>> output = new ObservableCollection<KeyValuePair<FileFormats, string>>
            {
                new KeyValuePair<FileFormats, string>(FileFormats.JPEG, "JPEG"),
                new KeyValuePair<FileFormats, string>(FileFormats.PNG, "PNG"),
                new KeyValuePair<FileFormats, string>(FileFormats.TIFF, "TIFF"),
                new KeyValuePair<FileFormats, string>(FileFormats.JPEG_2000, "JPEG-2000"),
                new KeyValuePair<FileFormats, string>(FileFormats.PSD, "Photoshop"),
                new KeyValuePair<FileFormats, string>(FileFormats.PDF, "PDF")
            };
            return output;
        }

        /// <summary>
        /// ExplicitDimensions is shown under the shorter label Dimensions; the other three labels
        /// match their enum names.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ResizeTypes, string>> GetResizeTypes()
        {
            ObservableCollection<KeyValuePair<ResizeTypes, string>> output = new ObservableCollection<KeyValuePair<ResizeTypes, string>>
            {
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.ActualSize, "Actual Size".Translate()),
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.LongEdge, "Long Edge".Translate()),
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.ShortEdge, "Short Edge".Translate()),
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.ExplicitDimensions, "Dimensions".Translate())
            };
            return output;
        }

        /// <summary>
        /// Four sharpening levels from None to High; None, the default set in
        /// ExportParameters.Init, comes first.
        /// </summary>
        public static ObservableCollection<KeyValuePair<SharpenTypes, string>> GetSharpenTypes()
        {
            ObservableCollection<KeyValuePair<SharpenTypes, string>> output = new ObservableCollection<KeyValuePair<SharpenTypes, string>>
            {
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.None, "None".Translate()),
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.Low, "Low".Translate()),
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.Medium, "Medium".Translate()),
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.High, "High".Translate())
            };
            return output;
        }

        /// <summary>
        /// These three profiles are the ones GetColorProfile in ExportParameters converts; any
        /// other ColorSpaces value would be exported as sRGB.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ColorSpaces, string>> GetColorSpaces()
        {
            ObservableCollection<KeyValuePair<ColorSpaces, string>> output = new ObservableCollection<KeyValuePair<ColorSpaces, string>>
            {
                new KeyValuePair<ColorSpaces, string>(ColorSpaces.sRGB, "sRGB".Translate()),
                new KeyValuePair<ColorSpaces, string>(ColorSpaces.AdobeRGB, "Adobe RGB".Translate()),
                new KeyValuePair<ColorSpaces, string>(ColorSpaces.ProPhotoRGB, "ProPhoto RGB".Translate())
            };
            return output;
        }

        /// <summary>
        /// CreateMiplExportParameters applies this choice only to TIFF and sends no compression for
        /// every other format.
        /// </summary>
        public static ObservableCollection<KeyValuePair<CompressionTypes, string>> GetCompressionTypes()
        {
            ObservableCollection<KeyValuePair<CompressionTypes, string>> output = new ObservableCollection<KeyValuePair<CompressionTypes, string>>
            {
                new KeyValuePair<CompressionTypes, string>(CompressionTypes.None, "None".Translate()),
                new KeyValuePair<CompressionTypes, string>(CompressionTypes.LZW, "LZW".Translate()),
                new KeyValuePair<CompressionTypes, string>(CompressionTypes.PackBits, "PackBits".Translate())
            };
            return output;
        }

        /// <summary>
        /// The labels are bit counts; a 16 choice reaches the exporter as 16 only when the format
        /// is TIFF, and as 8 otherwise.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ColorDepths, string>> GetColorDepths()
        {
            ObservableCollection<KeyValuePair<ColorDepths, string>> output = new ObservableCollection<KeyValuePair<ColorDepths, string>>
            {
                new KeyValuePair<ColorDepths, string>(ColorDepths.Bpp8, "8"),
                new KeyValuePair<ColorDepths, string>(ColorDepths.Bpp16, "16")
            };
            return output;
        }

        /// <summary>
        /// Pixels per inch comes first, matching the default that ExportParameters.Init sets.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ResolutionUnits, string>> GetResolutionUnits()
        {
            ObservableCollection<KeyValuePair<ResolutionUnits, string>> output = new ObservableCollection<KeyValuePair<ResolutionUnits, string>>
            {
                new KeyValuePair<ResolutionUnits, string>(ResolutionUnits.PixelsPerInch, "pixel/inch".Translate()),
                new KeyValuePair<ResolutionUnits, string>(ResolutionUnits.PixelsPerCentimetre, "pixel/cm".Translate()),
            };
            return output;
        }
    }
}
