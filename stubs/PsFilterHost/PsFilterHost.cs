/*
 * Stand-in for the native host that runs a .8bf filter on an image, which is not rebuilt: a filter
 * run hands the frame back unchanged, and the caller adds it as the filter's layer.
 */
using System.Windows.Media.Imaging;

namespace Common.Plugin.Helpers
{
    public static class PsFilterHost
    {
        public static BitmapFrame Apply(BitmapFrame image, string imagePath, string filterPath)
        {
            return image;
        }
    }
}
