/*
 * The file extensions of each image kind the program opens or writes, lowercased with their dot.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.Enums;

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
    }
}
