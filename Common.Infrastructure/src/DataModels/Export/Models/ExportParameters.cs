/*
 * Holds one set of export settings and turns it into the MiplExportParameters the exporter
 * consumes. The target is kept as a directory plus a base name. The full path is composed on read
 * with the extension of the current FileFormat, and a path written back is split again. When the
 * directory is unusable, it is replaced by My Pictures. Defaults come from Init, from stored
 * settings or from a fixed plugin preset, and XmlIgnore keeps the image size, the plugin flag and
 * the original path out of serialized settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Xml.Serialization;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Common;
using MiplWrapper;
using Common.Infrastructure.Settings;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.DataModels.Export.Models
{
    [Serializable]
    public class ExportParameters
    {
        private string _exportFileName;
        /// <summary>
        /// Field initializers run before the constructor, so every new instance starts in My
        /// Pictures until a valid directory is set.
        /// </summary>
        private string _exportFilePath = GetFallbackDirectory();

        /// <summary>
        /// Constructor
        /// </summary>
        public ExportParameters()
        {
            // Init sets format, depth, profile, compression, sharpening, quality 80 and resolution
            // 240 ppi; object initializers and XML deserialization run after the constructor and
            // overwrite these.
            Init();
        }

        /// <summary>
        /// File name of the result image.
        /// </summary>
        public string ExportFileName
        {
            get { return _exportFileName; }
            set
            {
                _exportFileName = value;
            }
        }

        /// <summary>
        /// Target path of the result image.
        /// </summary>
        public string ExportFileDirectoryPath
        {
            get { return _exportFilePath; }
            set
            {
                // A directory that doesn't exist is ignored silently and the previous one is kept;
                // unlike SetDirectory, write permission is not checked here.
                _exportFilePath = Directory.Exists(value) ? value : _exportFilePath;
            }
        }

        public string ExportFilePath
        {
            // Composed on every read: directory D, name beach and FileFormat PNG give D\beach.png,
            // so changing FileFormat also changes the extension of this path.
            get { return GetCurrentFilePath(); }
            // Writing replaces both the directory and the name; see ParseFilePath.
            set { ParseFilePath(value); }
        }

        /// <summary>
        /// Path to original file
        /// </summary>
        [XmlIgnore]
        public string FilePathOriginalMiddle { get; set; }

        /// <summary>
        /// File type.
        /// </summary>
        public FileFormats FileFormat { get; set; }

        /// <summary>
        /// Quality of the image. JPEG and JPEG2000 only.
        /// </summary>
        public double Quality { get; set; }

        /// <summary>
        /// Color depth.
        /// </summary>
        public ColorDepths ColorDepth { get; set; }

        /// <summary>
        /// Colorspace profile.
        /// </summary>
        public ColorSpaces ColorSpace { get; set; }

        /// <summary>
        /// Compression type.
        /// </summary>
        public CompressionTypes CompressionType { get; set; }

        /// <summary>
        /// Resolution in dpi or ppcm.
        /// </summary>
        public int Resolution { get; set; }

        /// <summary>
        /// Units of the final resolution.
        /// </summary>
        public ResolutionUnits ResolutionUnit { get; set; }

        /// <summary>
        /// Custom resolution used for sharpen filter.
        /// </summary>
        public SharpenTypes SharpenType { get; set; }

        /// <summary>
        /// Type of resizing.
        /// </summary>
        public ResizeTypes ResizeType { get; set; }

        /// <summary>
        /// True if it's necessary to export to tiff, 16bit and aRGB profile.
        /// </summary>
        [XmlIgnore]
        public bool IsPluginMode { get; set; }

        /// <summary>
        /// Result width in pixels.
        /// </summary>
        [XmlIgnore]
        public int Width { get; set; }

        /// <summary>
        /// Result height in pixels.
        /// </summary>
        [XmlIgnore]
        public int Height { get; set; }

        /// <summary>
        /// Gets default export parameters from settings.
        /// Hint: Could be used BeforeUpdate(used for plugin version)
        /// </summary>
        public static ExportParameters GetDefaultParameters(Size imageSize)
        {
            // When the settings hold no parameters, a fresh default instance is used; either way
            // the given image size is written onto the returned object.
            ExportParameters temp = CommonSettings.Instance.ExportParameters ?? new ExportParameters();
            temp.Width = imageSize.Width;
            temp.Height = imageSize.Height;
            return temp;
        }

        /// <summary>
        /// Plugin settings
        /// </summary>
        public static ExportParameters GetPluginParameters(Size imageSize)
        {
            // Fields not listed here, such as Quality 80 and SharpenType None, keep the values
            // that Init set in the constructor, which runs before this initializer.
            return new ExportParameters
            {
                FileFormat = FileFormats.TIFF,
                ColorDepth = ColorDepths.Bpp16,
                ColorSpace = ColorSpaces.AdobeRGB,
                CompressionType = CompressionTypes.None,
                Resolution = 240,
                ResolutionUnit = ResolutionUnits.PixelsPerInch,
                Width = imageSize.Width,
                Height = imageSize.Height,
                IsPluginMode = true

            };
        }

        /// <summary>
        /// Gets one of valid file formats determined by file extension.
        /// If no format files with a given file extension are returned as a TIFF file.
        /// </summary>
        public static FileFormats GetPluginFileFormat(string exportFilePath)
        {
            // Null or empty input selects TIFF.
            if (string.IsNullOrEmpty(exportFilePath))
            {
                return FileFormats.TIFF;
            }

            // The extension is lowercased before the lookups, which run in the order JPEG, JPEG
            // 2000, PNG, PSD; PDF is never returned here, and an unmatched extension falls through
            // to TIFF.
            string fileExtension = Path.GetExtension(exportFilePath).ToLower();
            if (ImageFileTypes.GetExtensions(ImageFileTypeEnum.JPEG).Contains(fileExtension))
            {
                return FileFormats.JPEG;
            }

            if (ImageFileTypes.GetExtensions(ImageFileTypeEnum.JPEG2000).Contains(fileExtension))
            {
                return FileFormats.JPEG_2000;
            }

            if (ImageFileTypes.GetExtensions(ImageFileTypeEnum.PNG).Contains(fileExtension))
            {
                return FileFormats.PNG;
            }

            if (ImageFileTypes.GetExtensions(ImageFileTypeEnum.PSD).Contains(fileExtension))
            {
                return FileFormats.PSD;
            }

            return FileFormats.TIFF;
        }

        /// <summary>
        /// Creates cloned instance.
        /// </summary>
        /// <returns>Cloned parameters</returns>
        public ExportParameters Clone()
        {
            // The path goes through the ExportFilePath setter, so the directory is validated again
            // and replaced by My Pictures if it is no longer usable, and the name is parsed again;
            // FilePathOriginalMiddle is not copied and stays null.
            return new ExportParameters
            {
                ExportFilePath = ExportFilePath,
                FileFormat = FileFormat,
                ColorDepth = ColorDepth,
                Quality = Quality,
                ColorSpace = ColorSpace,
                CompressionType = CompressionType,
                Resolution = Resolution,
                ResolutionUnit = ResolutionUnit,
                ResizeType = ResizeType,
                SharpenType = SharpenType,
                Width = Width,
                Height = Height,
                IsPluginMode = IsPluginMode
            };
        }

        /// <summary>
        /// Gets full file path based on the current directory for the given path.
        /// </summary>
        public string GetExportPathForFileName(string path)
        {
            // Only the base name of path is used, while the directory and extension come from this
            // instance; for example, a path ending in IMG_1.raw with format JPEG gives the current
            // directory plus IMG_1.jpg.
            return Path.Combine(_exportFilePath, Path.GetFileNameWithoutExtension(path) + GetFileExtensionForFileFormat(FileFormat));
        }

        /// <summary>
        /// Sets the file name based on the original file name.
        /// </summary>
        /// <param name="path">Original file path.</param>
        public void SetFileName(string path)
        {
            // Unlike the ExportFilePath setter, this strips any last extension, not only image
            // ones, and leaves the directory unchanged.
            _exportFileName = Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Sets destination folder of the result image.
        /// </summary>
        /// <param name="path">Folder path.</param>
        /// <returns>True if the path was set successfully. Doesn't contain write permissions otherwise.</returns>
        public bool SetDirectory(string path)
        {
            // The directory must exist, and write access to it must fall within the current
            // AppDomain permission set; on failure the old directory is kept.
            if (ValidateDirectory(path))
            {
                _exportFilePath = path;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates ExportParameters which could be passed into MiplWrapper.
        /// </summary>
        /// <returns>Exporting parameters.</returns>
        public MiplExportParameters CreateMiplExportParameters(FlipRotateInfo flipRotateInfo)
        {
            // Only TIFF, PNG and JPEG 2000 carry the chosen resolution; JPEG, PSD and PDF are
            // always sent 96.
            var resolution = (FileFormat == FileFormats.TIFF || FileFormat == FileFormats.PNG || FileFormat == FileFormats.JPEG_2000) ? Resolution : 96;

            // ExportFilePath is read here, so its extension follows FileFormat. Colour depth
            // becomes 16 only for TIFF with Bpp16, and compression is converted only for TIFF.
            // ConvertFileFormat throws NotImplementedException for a format outside its switch.
            MiplExportParameters exportParameters = new MiplExportParameters
            {
                Ext = ConvertFileFormat(FileFormat),
                FileName = ExportFilePath,
                OriginalFileName = FilePathOriginalMiddle,
                IsPluginMode = IsPluginMode,
                Quality = Quality,
                Resolution = resolution,
                ResolutionUnits = ConvertResolutionUnits(ResolutionUnit),
                ColorDepth = FileFormat == FileFormats.TIFF && ColorDepth == ColorDepths.Bpp16 ? 16 : 8,
                Profile = GetColorProfile(ColorSpace),
                Compression = FileFormat == FileFormats.TIFF ? ConvertCompression(CompressionType) : ExportCompressionTypeEnum.CompressionNone
            };

            // Without flip/rotate info, the rotation and flip fields keep the values a new
            // MiplExportParameters starts with.
            if (flipRotateInfo != null)
            {
                exportParameters.RotateAngle = flipRotateInfo.GetAngleInDegrees();
                exportParameters.FlipVertical = flipRotateInfo.FlipVertical;
                exportParameters.FlipHorizontal = flipRotateInfo.FlipHorizontal;
            }

            return exportParameters;
        }

        /// <summary>
        /// If no directory is set, this will point to 'My Pictures' directory in your profile folder.
        /// </summary>
        public static string GetFallbackDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        private void Init()
        {
            FileFormat = FileFormats.JPEG;
            ColorDepth = ColorDepths.Bpp8;
            ColorSpace = ColorSpaces.sRGB;
            CompressionType = CompressionTypes.None;
            SharpenType = SharpenTypes.None;
            Quality = 80;
            Resolution = 240;
            ResolutionUnit = ResolutionUnits.PixelsPerInch;
            IsPluginMode = false;
        }

        private void ParseFilePath(string path)
        {
            // Path.GetDirectoryName of a bare file name is empty, which fails the existence check
            // and falls back to My Pictures.
            string dir = Path.GetDirectoryName(path);
            _exportFilePath = ValidateDirectory(dir) ? dir : GetFallbackDirectory();
            _exportFileName = GetFileNameWithoutExtension(path);
        }

        private string GetFileNameWithoutExtension(string path)
        {
            string pathToLower = path.ToLower();
            // Only a known image extension is stripped, compared after lowercasing, so a name such
            // as shot.v2 keeps its dotted part unless .v2 is listed.
            bool containsExtension = ImageFileTypes.GetAllPossibleImagesExtensions().Any(ext => pathToLower.EndsWith(ext));
            return containsExtension ? Path.GetFileNameWithoutExtension(path) : Path.GetFileName(path);
        }

        private string GetCurrentFilePath()
        {
            // A null name adds nothing to the concatenation, leaving just the extension as the
            // file name.
            return Path.Combine(_exportFilePath, _exportFileName + GetFileExtensionForFileFormat(FileFormat));
        }

        private bool ValidateDirectory(string path)
        {
            // Directory.Exists is false for null or empty paths, so those fail here without
            // throwing.
            if (!Directory.Exists(path)) return false;

            var permissions = new PermissionSet(PermissionState.None);
            var writePermission = new FileIOPermission(FileIOPermissionAccess.Write, path);

            permissions.AddPermission(writePermission);

            // This is a code-access-security check against the AppDomain's granted set, not a test
            // of the folder's file-system rights; in an unrestricted domain it passes for any
            // existing folder.
            return permissions.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet);
        }

        private string GetFileExtensionForFileFormat(FileFormats format)
        {
            // A format without a mapping in FileFormatToFileExtension yields an empty extension.
            return FileFormatToFileExtension.GetFileExtension(format);
        }

        /// <summary>
        /// Any value other than LZW or PackBits maps to no compression.
        /// </summary>
        private static ExportCompressionTypeEnum ConvertCompression(CompressionTypes compression)
        {
            switch (compression)
            {
                case CompressionTypes.LZW:
                    return ExportCompressionTypeEnum.CompressionLZW;
                case CompressionTypes.PackBits:
                    return ExportCompressionTypeEnum.CompressionPackBits;
                default:
                    return ExportCompressionTypeEnum.CompressionNone;
            }
        }

        /// <summary>
        /// Unknown units fall back to pixels per inch, the same result as the explicit per-inch
        /// case.
        /// </summary>
        private static ResolutionUnitsEnum ConvertResolutionUnits(ResolutionUnits units)
        {
            switch (units)
            {
                case ResolutionUnits.PixelsPerInch:
                    return ResolutionUnitsEnum.ResolutionPixelPerInch;
                case ResolutionUnits.PixelsPerCentimetre:
                    return ResolutionUnitsEnum.ResolutionPixelPerCentimetre;
            }

            return ResolutionUnitsEnum.ResolutionPixelPerInch;
        }

        /// <summary>
        /// Unlike the other converters, this one has no fallback and throws for an unmapped value.
        /// </summary>
        private static ExportFileTypeEnum ConvertFileFormat(FileFormats format)
        {
            switch (format)
            {
                case FileFormats.JPEG:
                    return ExportFileTypeEnum.JPEG;
                case FileFormats.JPEG_2000:
                    return ExportFileTypeEnum.JPEG2000;
                case FileFormats.PDF:
                    return ExportFileTypeEnum.PDF;
                case FileFormats.PNG:
                    return ExportFileTypeEnum.PNG;
                case FileFormats.PSD:
                    return ExportFileTypeEnum.PSD;
                case FileFormats.TIFF:
                    return ExportFileTypeEnum.TIFF;
            }

            throw new NotImplementedException("Exporting for the format '" + format.ToString() + "' not implemented!");
        }

        /// <summary>
        /// Anything other than Adobe RGB or ProPhoto RGB, sRGB included, maps to sRGB.
        /// </summary>
        private static ColorProfileEnum GetColorProfile(ColorSpaces colorSpace)
        {
            switch (colorSpace)
            {
                case ColorSpaces.AdobeRGB:
                    return ColorProfileEnum.AdobeRGB;
                case ColorSpaces.ProPhotoRGB:
                    return ColorProfileEnum.ProPhotoRGB;
                default:
                    return ColorProfileEnum.sRGB;
            }
        }
    }
}
