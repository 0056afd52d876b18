/*
 * Makes scaled-down previews of bitmaps and loads images from file names, returning null on any
 * failure instead of throwing.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Infrastructure.Common
{
    public static class PrepareImageHelper
    {
        public static BitmapSource ConvertToSmallImage(BitmapSource source, int height)
        {
            var bt = new TransformedBitmap();
            try
            {
                // The width keeps the aspect ratio and is truncated, and the scales are taken
                // against pixel sizes, so the result is width × height pixels; for example,
                // 1000×500 at 96 DPI with height 100 gives 0.2 on both axes and 200×100.
                var scaleFactor = height / source.Height;
                var width = (int)(source.Width * scaleFactor);
                bt.BeginInit();
                bt.Source = source;
                bt.Transform = new ScaleTransform((double)width / source.PixelWidth,
                                                  (double)height / source.PixelHeight);
                bt.EndInit();
            }
            catch (Exception)
            {
                return null;
            }
            return bt;
        }

        public static ImageSource IconForShare(string fileName)
        {
            try
            {
                var x = new ImageSourceConverter();
                return (x.ConvertFromString(fileName) as ImageSource);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
