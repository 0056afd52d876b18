/*
 * Makes a document's image from its source files through the engine: the exposures, darkest
 * first, are merged into one HDR image (one file gives a single-image HDR), and the main exposure,
 * the middle one, is loaded as well to serve as the original. Progress is reported by phase: 0
 * while the exposures are read and merged, 100 while the main exposure is loaded. A cancelled,
 * empty or failed merge leaves Image null and throws nothing, so the document only finds no
 * image. The image's facts take the camera and exposure readings from the main exposure's EXIF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Core.DataModels;
using MiplWrapper;

namespace Aurora.Core.Documents
{
    public class HdrImageLoader
    {
        private const int LoadingImagesPhase = 0;
        private const int LoadingPhase = 100;

        private string _mainPath;
        private List<KeyValuePair<string, float>> _paths;

        /// <summary>
        /// The merged image, or null when the last load made none.
        /// </summary>
        public MiplImage Image { get; private set; }

        /// <summary>
        /// The main exposure's pixels, shown as the original beside the merged image.
        /// </summary>
        public MiplImageData MiddleImage { get; private set; }

        /// <summary>
        /// The settings' Cancel flag is read once the merge returns, so a merge cancelled while it
        /// ran gives no image.
        /// </summary>
        public void LoadImage(List<KeyValuePair<string, float>> paths, HDRSettingWrapper hdrSettings, Action<int> reportPhase)
        {
            Image = null;
            MiddleImage = null;
            reportPhase?.Invoke(LoadingImagesPhase);
            // No paths give no image.
            var image = new HdrWrapper().CreateHDRImage(paths, hdrSettings);
            if (image == null)
            {
                return;
            }
            if (hdrSettings.Cancel || image.GetLoadState() == MiplImageLoadStateEnum.Error)
            {
                image.Dispose();
                return;
            }

            reportPhase?.Invoke(LoadingPhase);
            // The same middle the document takes as its main path: (count - 1) / 2.
            _mainPath = paths[(paths.Count - 1) / 2].Key;
            _paths = paths;
            using (var middle = new MiplImage(_mainPath))
            {
                MiddleImage = middle.GetImageData();
            }
            Image = image;
        }

        /// <summary>
        /// The facts of the last merged image: named after the main exposure's file, at the merged
        /// size, made from that many exposures over their EV range. A reopened project merges the
        /// cache copies of its files, and its brackets pair each original path with its copy's
        /// name, so the name is the original's.
        /// </summary>
        public ImageInfo CreateImageInfo(List<KeyValuePair<string, string>> brackets)
        {
            var copyName = Path.GetFileName(_mainPath);
            var info = new ImageInfo
            {
                FileName = Path.GetFileName(brackets?.FirstOrDefault(x => x.Value == copyName).Key ?? _mainPath),
                ImageSize = Image.GetSize(),
                OriginalImagesCount = _paths.Count,
                MinEV = _paths.Min(x => x.Value),
                MaxEV = _paths.Max(x => x.Value)
            };
            ReadExif(_mainPath, info);
            return info;
        }

        /// <summary>
        /// The camera's make and model, ISO, exposure time in seconds, f-number and focal lengths
        /// as System.Drawing's property items give them; a reading the file lacks stays empty, and
        /// a file System.Drawing cannot decode (a raw file among them) gives none. The file is
        /// opened by path, as Mono reads no EXIF from a stream.
        /// </summary>
        private static void ReadExif(string path, ImageInfo info)
        {
            try
            {
                using (var image = System.Drawing.Image.FromFile(path))
                {
                    var items = image.PropertyItems;
                    string Text(int id) => items.FirstOrDefault(x => x.Id == id) is { } item ? Encoding.ASCII.GetString(item.Value).TrimEnd('\0', ' ') : null;
                    // Rationals (type 5) and shorts are the types EXIF gives these readings. A
                    // rational over 0, as a camera writes for a lens it does not know, reads 0 as a
                    // missing reading does.
                    float Number(int id) => items.FirstOrDefault(x => x.Id == id) is not { } item ? 0
                        : item.Type != 5 ? BitConverter.ToUInt16(item.Value, 0)
                        : BitConverter.ToUInt32(item.Value, 4) is var denominator && denominator != 0 ? (float)BitConverter.ToUInt32(item.Value, 0) / denominator : 0;
                    info.CameraName = Text(0x010F);
                    info.CameraModel = Text(0x0110);
                    info.IsoSpeed = Number(0x8827);
                    info.ShutterSpeed = Number(0x829A);
                    info.FNumber = Number(0x829D);
                    info.FocalLength = Number(0x920A);
                    info.FocalLength35mm = Number(0xA405);
                }
            }
            // GDI+ reports a file it cannot decode so.
            catch (OutOfMemoryException)
            {
            }
        }
    }
}
