/*
 * Loads an image file through the engine so that it can be added as a layer. The two flags say
 * which decoding levels are enough: the full image, or a quarter-size one. Image is the loaded
 * image, or null when the file could not be decoded to an accepted level; a failed load throws
 * nothing, and its callers add no layer.
 */
using MiplWrapper;

namespace Common.LoadImage.Models
{
    public class TextureLoader
    {
        public MiplImage Image { get; private set; }

        public void LoadImage(string path, bool isFullAccepted, bool isQuarterAccepted)
        {
            Image = null;
            var image = new MiplImage(path);

            switch (image.GetLoadState())
            {
                case MiplImageLoadStateEnum.Full when isFullAccepted:
                case MiplImageLoadStateEnum.Quarter when isQuarterAccepted:
                    Image = image;
                    break;
                default:
                    image.Dispose();
                    break;
            }
        }
    }
}
