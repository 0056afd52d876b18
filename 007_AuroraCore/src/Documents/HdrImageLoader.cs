/*
 * Makes a document's image from its source files through the engine: the exposures, darkest
 * first, are merged into one HDR image (one file gives a single-image HDR), and the main exposure,
 * the middle one, is loaded as well to serve as the original. Progress is reported by phase: 0
 * while the exposures are read and merged, 100 while the main exposure is loaded. A cancelled,
 * empty or failed merge leaves Image null and throws nothing, so the document only finds no
 * image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using MiplWrapper;

namespace Aurora.Core.Documents
{
    public class HdrImageLoader
    {
        private const int LoadingImagesPhase = 0;
        private const int LoadingPhase = 100;

        private string _mainPath;
        private int _imagesCount;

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
            _imagesCount = paths.Count;
            using (var middle = new MiplImage(_mainPath))
            {
                MiddleImage = middle.GetImageData();
            }
            Image = image;
        }

        /// <summary>
        /// The facts of the last merged image: named after the main exposure's file, at the merged
        /// size, made from that many exposures. A reopened project merges the cache copies of its
        /// files, and its brackets pair each original path with its copy's name, so the name is
        /// the original's.
        /// </summary>
        public ImageInfo CreateImageInfo(List<KeyValuePair<string, string>> brackets)
        {
            var copyName = Path.GetFileName(_mainPath);
            return new ImageInfo
            {
                FileName = Path.GetFileName(brackets?.FirstOrDefault(x => x.Value == copyName).Key ?? _mainPath),
                ImageSize = Image.GetSize(),
                OriginalImagesCount = _imagesCount
            };
        }
    }
}
