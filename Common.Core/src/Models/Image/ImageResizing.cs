/*
 * Fits an image size into a bound while keeping its proportions: into a given width and height,
 * or into the primary screen's pixel size. Sizes already inside the bound are kept as they are,
 * and a side never drops below one pixel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Common.Core.Models.Image
{
    public class ImageResizing
    {
        /// <summary>
        /// Example: 6000x4000 into 214x350 gives 214x142; 100x80 stays 100x80.
        /// </summary>
        public Size GetMaxImageSize(Size imageSize, int maxWidth, int maxHeight)
        {
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
            {
                return imageSize;
            }

            var scale = Math.Min(1.0, Math.Min((double)maxWidth / imageSize.Width, (double)maxHeight / imageSize.Height));
            return new Size(Math.Max(1, (int)(imageSize.Width * scale)), Math.Max(1, (int)(imageSize.Height * scale)));
        }

        /// <summary>
        /// The bound is the primary screen in device pixels, e.g. 6000x4000 on a 1920x1080 screen
        /// gives 1620x1080.
        /// </summary>
        public Size GetFitToScreenImageSize(Size imageSize)
        {
            var screen = Screen.PrimaryScreen.Bounds.Size;
            return GetMaxImageSize(imageSize, screen.Width, screen.Height);
        }
    }
}
