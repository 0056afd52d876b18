/*
 * Holds the facts about one loaded image: its file name, pixel sizes, exposure and lens readings,
 * colour depth and camera strings. Every property can be set freely, and nothing here checks or
 * derives any of them.
 */
using System.Drawing;

namespace Common.Core.DataModels
{
    public class ImageInfo
    {
        public string FileName { get; set; }
        public Size ImageSize { get; set; }
        /// <summary>
        /// This is stored apart from ImageSize, and nothing here keeps the two sizes in step.
        /// </summary>
        public Size CurrentImageSize { get; set; }
        public int OriginalImagesCount { get; set; }
        public float IsoSpeed { get; set; }
        public float ShutterSpeed { get; set; }
        public float FNumber { get; set; }
        public float FocalLength { get; set; }
        public float FocalLength35mm { get; set; }
        /// <summary>
        /// The average, minimum and maximum readings are set one by one, and no check keeps a
        /// minimum at or below its maximum.
        /// </summary>
        public float AvgEV { get; set; }
        public float MinEV { get; set; }
        public float MaxEV { get; set; }
        public float MinFocalLength { get; set; }
        public float MaxFocalLength { get; set; }
        public float MinShutter { get; set; }
        public float MaxShutter { get; set; }
        public int ColorDepth { get; set; }
        public string CameraName { get; set; }
        public string CameraModel { get; set; }
    }
}
