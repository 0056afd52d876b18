/*
 * Stand-in for the native image engine (MiplWrapper): bracketed exposures for an HDR image. It
 * reads each file's exposure from its EXIF data (System.Drawing), checks that the files can be
 * merged, and "merges" them by taking the middle exposure's image as it is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace MiplWrapper
{
    public class HDRSettingWrapper
    {
        public bool Alignment { get; set; }

        public bool Cancel { get; set; }

        public bool ChromaticAberrations { get; set; }

        public bool Deghost { get; set; }

        public int DeghostAmount { get; set; }

        public int DeghostReferenceImageIndex { get; set; }

        public bool Denoise { get; set; }

        public bool SingleImageHDR { get; set; }
    }

    public class HdrWrapper
    {
        private const int ExifExposureTime = 0x829A;
        private const int ExifFNumber = 0x829D;

        private HDRPathesErrorEnum _lastError;
        private Size _lastImagesSize;

        /// <summary>
        /// log2(exposure time / f-number²), higher for a brighter exposure; null without both tags.
        /// </summary>
        private static double? ReadExposure(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                using (var image = Image.FromStream(stream, false, false))
                {
                    if (!image.PropertyIdList.Contains(ExifExposureTime) || !image.PropertyIdList.Contains(ExifFNumber))
                        return null;
                    double time = Rational(image.GetPropertyItem(ExifExposureTime).Value), aperture = Rational(image.GetPropertyItem(ExifFNumber).Value);
                    return time > 0 && aperture > 0 ? Math.Log(time / (aperture * aperture), 2) : (double?)null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static double Rational(byte[] value) => BitConverter.ToUInt32(value, 4) == 0 ? 0 : (double)BitConverter.ToUInt32(value, 0) / BitConverter.ToUInt32(value, 4);

        /// <summary>
        /// From the darkest to the brightest exposure, each with its EV relative to the middle one.
        /// When any file has no readable exposure, the given order is kept and every EV is 0.
        /// </summary>
        public static List<KeyValuePair<string, float>> SortPathsByEV(List<string> paths)
        {
            var exposures = paths.Select(p => new { Path = p, Exposure = ReadExposure(p) }).ToList();
            if (exposures.Count == 0 || exposures.Any(e => e.Exposure == null))
                return paths.Select(p => new KeyValuePair<string, float>(p, 0f)).ToList();
            var sorted = exposures.OrderBy(e => e.Exposure.Value).ToList();
            var middle = sorted[sorted.Count / 2].Exposure.Value;
            return sorted.Select(e => new KeyValuePair<string, float>(e.Path, (float)(e.Exposure.Value - middle))).ToList();
        }

        /// <summary>
        /// Checks that the files are images of one type and size; the message is empty when they are.
        /// </summary>
        public string GetHDRPathesError(string[] paths)
        {
            _lastError = HDRPathesErrorEnum.Ok;
            if (paths == null || paths.Length == 0)
            {
                _lastError = HDRPathesErrorEnum.NoFilesToOpen;
                return "No files to open.";
            }
            var sizes = new List<Size>();
            foreach (var path in paths)
            {
                try
                {
                    using (var stream = File.OpenRead(path))
                    using (var image = Image.FromStream(stream, false, false))
                        sizes.Add(image.Size);
                }
                catch (Exception)
                {
                    _lastError = HDRPathesErrorEnum.NotRecognizedFileFormat;
                    return "The file format of " + Path.GetFileName(path) + " is not recognized.";
                }
            }
            _lastImagesSize = sizes[0];
            if (paths.Select(p => Path.GetExtension(p).ToLowerInvariant()).Distinct().Count() > 1)
            {
                _lastError = HDRPathesErrorEnum.DifferentExtensions;
                return "The images have different file types.";
            }
            if (sizes.Distinct().Count() > 1)
            {
                _lastError = HDRPathesErrorEnum.DifferentSize;
                return "The images have different sizes.";
            }
            return string.Empty;
        }

        public HDRPathesErrorEnum GetLastHDRPathesError() => _lastError;

        public Size GetLastImagesSize() => _lastImagesSize;

        /// <summary>
        /// The image of the middle exposure of the sorted paths.
        /// </summary>
        public MiplImage CreateHDRImage(List<KeyValuePair<string, float>> sortedPaths, HDRSettingWrapper settings)
        {
            var image = sortedPaths.Count == 0 ? null : new MiplImage(sortedPaths[sortedPaths.Count / 2].Key);
            _lastImagesSize = image?.GetSize() ?? Size.Empty;
            return image;
        }
    }
}
