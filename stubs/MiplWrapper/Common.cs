/*
 * Stand-in for the native image engine (MiplWrapper): writing images to files, histograms,
 * profiling, orientation arithmetic and previews. Files are written with the System.Drawing
 * encoders; a format they lack is written in the nearest one they have (JPEG 2000 as PNG, PSD and
 * PDF as TIFF, the layers of a layered export flattened). Histograms are blank images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Media.Imaging;
using Encoder = System.Drawing.Imaging.Encoder;

namespace MiplWrapper
{
    public class MiplCommon
    {
        /// <summary>
        /// The stand-in knows no effect catalogue, so an effect has no default parameters.
        /// </summary>
        public static List<MiplParameter> GetEffectParameters(string effectName) => new List<MiplParameter>();

        /// <summary>
        /// One image per layer, each holding the layers below it: written flat as the last one.
        /// </summary>
        public void WriteImageToFile(List<MiplImage> images, MiplExportParameters parameters) => WriteImageToFile(images.LastOrDefault(), parameters);

        public void WriteImageToFile(MiplImage image, MiplExportParameters parameters)
        {
            using (var bitmap = ToBitmap(image, parameters))
            {
                var format = Format(parameters.Ext);
                var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == format.Guid);
                var settings = new EncoderParameters(1);
                if (format.Guid == ImageFormat.Jpeg.Guid)
                    settings.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Max(0, Math.Min(100, parameters.Quality)));
                else if (format.Guid == ImageFormat.Tiff.Guid)
                    settings.Param[0] = new EncoderParameter(Encoder.Compression, (long)(parameters.Compression == ExportCompressionTypeEnum.CompressionLZW ? EncoderValue.CompressionLZW : EncoderValue.CompressionNone));
                else
                    settings = null;
                bitmap.Save(parameters.FileName, codec, settings);
            }
        }

        private static ImageFormat Format(ExportFileTypeEnum type)
        {
            switch (type)
            {
                case ExportFileTypeEnum.JPEG:
                    return ImageFormat.Jpeg;
                case ExportFileTypeEnum.PNG:
                case ExportFileTypeEnum.JPEG2000:
                    return ImageFormat.Png;
                default:
                    return ImageFormat.Tiff;
            }
        }

        /// <summary>
        /// Rotated clockwise by the angle, then flipped, at the resolution asked for.
        /// </summary>
        private static Bitmap ToBitmap(MiplImage image, MiplExportParameters parameters)
        {
            var bitmap = (image?.Pixels ?? new Pixels(1, 1)).ToBitmap();
            var quarterTurns = ((parameters.RotateAngle / 90) % 4 + 4) % 4;
            bitmap.RotateFlip(new[] { RotateFlipType.RotateNoneFlipNone, RotateFlipType.Rotate90FlipNone, RotateFlipType.Rotate180FlipNone, RotateFlipType.Rotate270FlipNone }[quarterTurns]);
            if (parameters.FlipHorizontal)
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            if (parameters.FlipVertical)
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
            var dpi = parameters.ResolutionUnits == ResolutionUnitsEnum.ResolutionPixelPerCentimetre ? parameters.Resolution * 2.54f : parameters.Resolution;
            if (dpi > 0)
                bitmap.SetResolution(dpi, dpi);
            return bitmap;
        }
    }

    public class MiplHistogramImages
    {
        public BitmapSource Gray { get; internal set; }

        public BitmapSource Red { get; internal set; }

        public BitmapSource Green { get; internal set; }

        public BitmapSource Blue { get; internal set; }
    }

    public class MiplHistogram
    {
        private readonly Color _background;

        public MiplHistogram(Color background)
        {
            _background = background;
        }

        /// <summary>
        /// Each channel's histogram is a 256 by 100 image of the background colour only.
        /// </summary>
        public MiplHistogramImages GenerateHistograms(MiplImage image)
        {
            var blank = new Pixels(256, 100);
            for (int i = 0; i < blank.Bgra.Length; i += 4)
            {
                blank.Bgra[i] = _background.B;
                blank.Bgra[i + 1] = _background.G;
                blank.Bgra[i + 2] = _background.R;
                blank.Bgra[i + 3] = _background.A;
            }
            var source = blank.ToBitmapSource();
            return new MiplHistogramImages { Gray = source, Red = source, Green = source, Blue = source };
        }
    }

    /// <summary>
    /// Profiling sections are accepted and measured by nothing.
    /// </summary>
    public static class MiplProfiler
    {
        public static void ProfileBegin(string name)
        {
        }

        public static void ProfileEnd()
        {
        }
    }

    public class MiplScopeProfiler : IDisposable
    {
        public MiplScopeProfiler(string name)
        {
            MiplProfiler.ProfileBegin(name);
        }

        public void Dispose() => MiplProfiler.ProfileEnd();
    }

    public static class MiplFlipRotateHelper
    {
        private static bool IsTurned(ImageOrientationEnum orientation) => orientation >= ImageOrientationEnum.LeftMirrored;

        public static Size GetFlipRotateSize(Size size, ImageOrientationEnum orientation) => IsTurned(orientation) ? new Size(size.Height, size.Width) : size;

        /// <summary>
        /// Maps a rectangle of the stored image into the image as shown with the EXIF orientation;
        /// size is the shown image's size.
        /// </summary>
        public static Rectangle GeVisualUpdateRect(Rectangle rect, Size size, ImageOrientationEnum orientation)
        {
            var source = GetFlipRotateSize(size, orientation);
            int x = rect.X, y = rect.Y, w = rect.Width, h = rect.Height, right = source.Width - x - w, bottom = source.Height - y - h;
            switch (orientation)
            {
                case ImageOrientationEnum.TopMirrored:
                    return new Rectangle(right, y, w, h);
                case ImageOrientationEnum.Bottom:
                    return new Rectangle(right, bottom, w, h);
                case ImageOrientationEnum.BottomMirrored:
                    return new Rectangle(x, bottom, w, h);
                case ImageOrientationEnum.LeftMirrored:
                    return new Rectangle(y, x, h, w);
                case ImageOrientationEnum.Right:
                    return new Rectangle(bottom, x, h, w);
                case ImageOrientationEnum.RightMirrored:
                    return new Rectangle(bottom, right, h, w);
                case ImageOrientationEnum.Left:
                    return new Rectangle(y, right, h, w);
                default:
                    return rect;
            }
        }
    }
}

namespace MiplWrapper.Helpers
{
    public class PreviewLoader
    {
        /// <summary>
        /// The file's image fitted into the size, keeping its proportions; null when unreadable.
        /// </summary>
        public BitmapSource LoadImage(string path, Size size, bool isCache)
        {
            var pixels = new MiplImage(path).Pixels;
            if (pixels == null)
                return null;
            var scale = Math.Min(1.0, Math.Min((double)size.Width / pixels.Width, (double)size.Height / pixels.Height));
            return pixels.Scale(Rectangle.Empty, new Size((int)Math.Max(1, pixels.Width * scale), (int)Math.Max(1, pixels.Height * scale))).ToBitmapSource();
        }
    }
}
