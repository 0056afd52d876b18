/*
 * Carries one rendered image from a processing to the image storage and the views: the GL image
 * and raw image data the engine produced, an optional GL mask, the rectangle of the image that was
 * processed, the part of it that was updated, the result size and whether it is a low-resolution
 * render. The engine's pixels are in the image's stored orientation; the WPF bitmap in Image is
 * built from them once, turned by the flip and rotation the image has, and rebuilt when that
 * orientation changes.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Common.Core.Models;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.DataModels
{
    public class ImageVary
    {
        private readonly object _bitmapLock = new object();
        private BitmapSource _image;

        /// <summary>
        /// The rectangle of the image the processing covered, in image pixels.
        /// </summary>
        public Rectangle ProcessedRect { get; private set; }

        /// <summary>
        /// The part of the result that changed; Rectangle.Empty for a whole result.
        /// </summary>
        public Rectangle UpdateRect { get; private set; }

        /// <summary>
        /// A copy of the orientation the image had when it was rendered, or null when the result
        /// is not turned.
        /// </summary>
        public FlipRotateInfo FlipRotateInfo { get; private set; }

        public bool IsLowResolution { get; private set; }

        public MiplGLImage GLImage { get; set; }

        public MiplGLImageMask GLImageMask { get; set; }

        public bool IsMaskRender { get; set; }

        public Size ResultSize { get; set; }

        public MiplImageData MiplImage { get; set; }

        /// <summary>
        /// The result as a frozen WPF bitmap in the orientation shown to the user. It is built on
        /// first use when CreateBitmap has not run yet.
        /// </summary>
        public BitmapSource Image
        {
            get
            {
                lock (_bitmapLock)
                {
                    if (_image == null)
                    {
                        _image = BuildBitmap();
                    }

                    return _image;
                }
            }
        }

        public ImageVary(Rectangle processedRect, Rectangle updateRect, FlipRotateInfo flipRotateInfo, bool isLowResolution)
        {
            ProcessedRect = processedRect;
            UpdateRect = updateRect;
            // Copied, because the document changes its orientation object in place and this
            // result keeps the orientation it was rendered with.
            FlipRotateInfo = flipRotateInfo == null ? null : new FlipRotateInfo(flipRotateInfo);
            IsLowResolution = isLowResolution;
        }

        /// <summary>
        /// Builds the bitmap now, on the calling thread, so the UI thread finds it ready.
        /// </summary>
        public void CreateBitmap()
        {
            lock (_bitmapLock)
            {
                _image = BuildBitmap();
            }
        }

        /// <summary>
        /// Takes the new orientation; a bitmap already built is rebuilt in it.
        /// </summary>
        public void FlipRotateImage(FlipRotateInfo flipRotateInfo)
        {
            lock (_bitmapLock)
            {
                FlipRotateInfo = flipRotateInfo == null ? null : new FlipRotateInfo(flipRotateInfo);
                if (_image != null)
                {
                    _image = BuildBitmap();
                }
            }
        }

        private BitmapSource BuildBitmap()
        {
            var source = (GLImage ?? MiplImage)?.ToBitmapSource();
            if (source == null)
            {
                return null;
            }

            if (FlipRotateInfo != null)
            {
                source = FlipRotateHelper.ApplyFlipRotateTransform(source, FlipRotateInfo);
            }

            if (source.CanFreeze && !source.IsFrozen)
            {
                source.Freeze();
            }

            return source;
        }
    }
}
