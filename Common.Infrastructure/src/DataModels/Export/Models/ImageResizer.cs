/*
 * Computes the pixel size of an exported image from a resize mode, the original size and the
 * requested dimensions, without touching any pixels. Resize first picks a size for the mode. It
 * may then revert to the original size if the result is taller than the original. Finally it caps
 * the long edge at 15000 by recursing once. Explicit dimensions are fitted by a separate helper
 * that keeps the original's aspect ratio.
 */
using System;
using System.Drawing;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Infrastructure.DataModels.Export.Models
{
    /// <summary>
    /// Static class for calculations of resulting sizes based on current setting and image.
    /// </summary>
    public static class ImageResizer
    {
        /// <summary>
        /// Cap in pixels for the long edge of any result, applied after every mode.
        /// </summary>
        private const int _maxSize = 15000;

        public static Size Resize(ResizeTypes resizeType, Size original, int width, int height = 0, bool isSuppressEnlarge = false)
        {
            var aspect = (double)original.Width / (double)original.Height;

            Size result;
            switch (resizeType)
            {
                case ResizeTypes.ActualSize:
                    result = original;
                    break;

                case ResizeTypes.ExplicitDimensions:
                    result = GetSizeForExplicitDimensions(original, width, height);
                    break;

                // Here width is the target for the longer side and the other side follows the
                // aspect: 6000x4000 with width 3000 gives 3000x2000, and 4000x6000 gives
                // 2000x3000. A square takes the else branch.
                case ResizeTypes.LongEdge:
                    if (aspect > 1.0)
                        result = new Size(width, (int)(width / aspect));
                    else
                        result = new Size((int)(width * aspect), width);
                    break;

                case ResizeTypes.ShortEdge:
                    if (aspect > 1.0)
                        result = new Size((int)(width * aspect), width);
                    else
                        result = new Size(width, (int)(width / aspect));
                    break;

                default:
                    throw new NotImplementedException(resizeType.ToString());
            }

            // Only height is compared, and the whole result reverts to the original: 3000x2000
            // resized to long edge 4500 gives 4500x3000, which is taller than 2000, so 3000x2000
            // is returned.
            if (isSuppressEnlarge && result.Height > original.Height)
            {
                // Set up as original.
                result = original;
            }

            // Set up if size too large
            if ((aspect > 1.0 && result.Width > _maxSize) || (((aspect <= 1.0) && result.Height > _maxSize)))
            {
                // Recurses once in LongEdge mode at the cap, which gives a long edge of exactly
                // 15000 and so cannot trigger the cap again: 20000x10000 at actual size becomes
                // 15000x7500.
                result = Resize(ResizeTypes.LongEdge, original, _maxSize);
            }

            return result;
        }

        private static Size GetSizeForExplicitDimensions(Size original, int width, int height)
        {
            Size size;
            if (original.Width > original.Height)
            {
                var oldWidth = original.Width;
                var oldHeight = original.Height;

                int bigside;
                int littleside;
                if (width > height)
                {
                    bigside = width;
                    littleside = height;
                }
                else
                {
                    bigside = height;
                    littleside = width;
                }

                var aspect = (double)oldWidth / (double)oldHeight;
                // Scales the smaller requested side by the aspect, and if that overshoots the
                // larger side, the larger side limits instead. With 6000x4000 and 3000x3000, 4500
                // overshoots and the result is 3000x2000. With 1000x2000, 1500 fits and the result
                // is 1500x1000.
                var bigsidenew = (int)((double)littleside * aspect);

                if (bigsidenew > bigside)
                {
                    var newHeight = (int)((double)bigside / aspect);
                    size = new Size(bigside, newHeight);
                }

                else
                {
                    size = new Size(bigsidenew, littleside);
                }
            }
            else
            {
                var oldWidth = original.Width;
                var oldHeight = original.Height;

                int bigside;
                int littleside;
                if (width > height)
                {
                    bigside = width;
                    littleside = height;
                }
                else
                {
                    bigside = height;
                    littleside = width;
                }

                var aspect = (double)oldHeight / (double)oldWidth;
                var bigsidenew = (int)((double)(littleside) * aspect);

                if (bigsidenew > bigside)
                {
                    var newWidth = (int)((double)bigside / aspect);
                    size = new Size(newWidth, bigside);
                }

                else
                {
                    size = new Size(littleside, bigsidenew);
                }
            }

            return size;
        }
    }
}
