/*
 * Loads one image file through the engine, for a document's layers read back from a saved
 * document or its history. The three flags say which decoding levels are enough: the full image,
 * a quarter-size image or only a thumbnail. A load that ends at no accepted level throws, with a
 * message naming the file, and leaves Image null.
 */
using System.IO;
using Common.Localizer.Helpers;
using MiplWrapper;

namespace Aurora.Core.Documents
{
    public class ImageLoader
    {
        private readonly string _fileName;
        private readonly bool _isFullAccepted;
        private readonly bool _isQuarterAccepted;
        private readonly bool _isThumbnailAccepted;

        public MiplImage Image { get; private set; }

        public ImageLoader(string fileName, bool isFullAccepted, bool isQuarterAccepted, bool isThumbnailAccepted)
        {
            _fileName = fileName;
            _isFullAccepted = isFullAccepted;
            _isQuarterAccepted = isQuarterAccepted;
            _isThumbnailAccepted = isThumbnailAccepted;
        }

        /// <exception cref="IOException">The file could not be decoded to an accepted level.</exception>
        public void LoadImage()
        {
            Image = null;
            var image = new MiplImage(_fileName);
            if (!IsAccepted(image.GetLoadState()))
            {
                image.Dispose();
                throw new IOException(string.Format("The file {0} cannot be opened.".Translate(), Path.GetFileName(_fileName)));
            }

            Image = image;
        }

        private bool IsAccepted(MiplImageLoadStateEnum state)
        {
            switch (state)
            {
                case MiplImageLoadStateEnum.Full:
                    return _isFullAccepted;
                case MiplImageLoadStateEnum.Quarter:
                    return _isQuarterAccepted;
                case MiplImageLoadStateEnum.Thumbnail:
                    return _isThumbnailAccepted;
                default:
                    return false;
            }
        }
    }
}
