/*
 * The file extensions of each image kind the program opens or writes, lowercased with their dot,
 * and the file dialog filters built from them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.Infrastructure.Common
{
    public static class ImageFileTypes
    {
        private static readonly Dictionary<ImageFileTypeEnum, string[]> _extensions = new Dictionary<ImageFileTypeEnum, string[]>
        {
            { ImageFileTypeEnum.BMP, new[] { ".bmp" } },
            { ImageFileTypeEnum.JPEG, new[] { ".jpg", ".jpeg", ".jpe" } },
            { ImageFileTypeEnum.JPEG2000, new[] { ".jp2", ".j2k", ".jpf", ".jpx" } },
            { ImageFileTypeEnum.PNG, new[] { ".png" } },
            { ImageFileTypeEnum.PSD, new[] { ".psd" } },
            { ImageFileTypeEnum.TIFF, new[] { ".tif", ".tiff" } },
            { ImageFileTypeEnum.OpenEXR, new[] { ".exr" } },
            { ImageFileTypeEnum.HEIF, new[] { ".heic", ".heif" } },
            {
                ImageFileTypeEnum.RAW, new[]
                {
                    ".3fr", ".arw", ".cr2", ".cr3", ".crw", ".dcr", ".dng", ".erf", ".kdc", ".mef", ".mos", ".mrw",
                    ".nef", ".nrw", ".orf", ".pef", ".raf", ".raw", ".rw2", ".rwl", ".sr2", ".srf", ".srw", ".x3f"
                }
            }
        };

        public static IEnumerable<string> GetExtensions(ImageFileTypeEnum imageFileType) => _extensions[imageFileType];

        public static IEnumerable<string> GetAllPossibleImagesExtensions() => _extensions.Values.SelectMany(e => e);

        public static bool IsRawExtension(string extension) => _extensions[ImageFileTypeEnum.RAW].Contains(extension);

        /// <summary>
        /// The paths whose extension, in any case, is one of an image kind.
        /// </summary>
        public static IEnumerable<string> GetCorrectImagePathes(IEnumerable<string> filesPath)
        {
            var extensions = new HashSet<string>(GetAllPossibleImagesExtensions());
            return filesPath.Where(path => extensions.Contains(Path.GetExtension(path).ToLower())).ToList();
        }

        /// <summary>
        /// An open dialog's filter: every supported file first, then the images (when included)
        /// and the documents with the given extensions, e.g. "...|Documents|*.auh;*.mpaur2".
        /// </summary>
        public static string GetExtensionFilterForOpenFileDialog(bool isImagesIncluded, IEnumerable<string> documentExtensions)
        {
            var documents = ToPatterns(documentExtensions);
            if (!isImagesIncluded)
            {
                return "Documents".Translate() + "|" + documents;
            }

            var images = ToPatterns(GetAllPossibleImagesExtensions());
            return "All Supported Files".Translate() + "|" + images + ";" + documents
                + "|" + "Images".Translate() + "|" + images
                + "|" + "Documents".Translate() + "|" + documents;
        }

        public static string GetExtensionFilterForSaveDocumentDialog(string documentExtension)
        {
            return "Document".Translate() + " (*" + documentExtension + ")|" + ToPatterns(new[] { documentExtension });
        }

        private static string ToPatterns(IEnumerable<string> extensions) => string.Join(";", extensions.Select(e => "*" + e));
    }
}
