/*
 * One document's image variants (original and current, fit-to-screen and zoom), histogram images,
 * crop adjustment, view state, image info and flip/rotate info. The On...Changed methods raise the
 * matching events; the setters themselves raise nothing. The storage keeps the image size before
 * turning: SetImageInfo and SetImageSize set it and start the view state afresh, UpdateImageSize
 * takes the crop size when there is a crop and passes the size and orientation on to the view
 * state. ImageInfo.CurrentImageSize follows as the size shown: cropped, then turned by a quarter
 * turn when the orientation asks for it.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Хранилище изображений
    /// </summary>
    public class ImageStorage : IImageStorage
    {
        /// <summary>
        /// Размер изображения (или кадрирования) до поворота
        /// </summary>
        private System.Drawing.Size _imageSize;

        #region Properties

        public ImageVary ImageOriginal { get; set; }

        public ImageVary ImageCurrent { get; set; }

        public ImageVary ImageOriginalZoom { get; set; }

        public ImageVary ImageCurrentZoom { get; set; }

        public HistogramImages HistogramImages { get; set; }

        public ICropAdjustment CropAdjustment { get; set; }

        public IImageState ImageState { get; set; }

        public ImageInfo ImageInfo { get; set; }

        public FlipRotateInfo FlipRotateInfo { get; set; }

        #endregion

        #region Events

        public event Action<ImageVary> ImageOriginalChanged;

        public event Action<ImageVary> ImageCurrentChanged;

        public event Action<ImageVary> ImageOriginalZoomChanged;

        public event Action<ImageVary> ImageCurrentZoomChanged;

        public event Action<ImageVary> ImageCurrentPartZoomChanged;

        public event Action<HistogramImages> HistogramImagesChanged;

        #endregion

        #region Methods

        /// <summary>
        /// The stored facts with the sizes of the given layer's image; without a layer, the stored
        /// info itself.
        /// </summary>
        public ImageInfo GetImageInfo(ILayer layer)
        {
            if (layer == null)
            {
                return ImageInfo;
            }

            var imageSize = layer.GetImageSize();
            var source = ImageInfo;

            return new ImageInfo
            {
                FileName = source.FileName,
                ImageSize = imageSize,
                CurrentImageSize = GetShownSize(CropAdjustment?.CropSize ?? imageSize, FlipRotateInfo),
                OriginalImagesCount = source.OriginalImagesCount,
                IsoSpeed = source.IsoSpeed,
                ShutterSpeed = source.ShutterSpeed,
                FNumber = source.FNumber,
                FocalLength = source.FocalLength,
                FocalLength35mm = source.FocalLength35mm,
                AvgEV = source.AvgEV,
                MinEV = source.MinEV,
                MaxEV = source.MaxEV,
                MinFocalLength = source.MinFocalLength,
                MaxFocalLength = source.MaxFocalLength,
                MinShutter = source.MinShutter,
                MaxShutter = source.MaxShutter,
                ColorDepth = source.ColorDepth,
                CameraName = source.CameraName,
                CameraModel = source.CameraModel
            };
        }

        /// <summary>
        /// A newly loaded image: its info is stored and the sizes start from its full size.
        /// </summary>
        public void SetImageInfo(ImageInfo _imageInfo)
        {
            ImageInfo = _imageInfo;
            SetImageSize(_imageInfo.ImageSize);
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="imageSize">Размер изображения</param>
        public void SetImageSize(System.Drawing.Size imageSize)
        {
            _imageSize = imageSize;
            var shownSize = GetShownSize(_imageSize, FlipRotateInfo);

            ImageInfo.CurrentImageSize = shownSize;
            ImageState.InitImageState(shownSize);
        }

        /// <summary>
        /// Without a FlipRotateInfo the stored one gives the orientation.
        /// </summary>
        public void UpdateImageSize(FlipRotateInfo flipRotateInfo = null)
        {
            var orientationInfo = flipRotateInfo ?? FlipRotateInfo;
            if (CropAdjustment != null)
            {
                _imageSize = CropAdjustment.CropSize;
            }

            ImageInfo.CurrentImageSize = GetShownSize(_imageSize, orientationInfo);
            ImageState.UpdateImageState(_imageSize, orientationInfo);
        }

        public void OnImageOriginalChanged(ImageVary imageVary)
        {
            ImageOriginalChanged?.Invoke(imageVary);
        }

        public void OnImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        public void OnImageOriginalZoomChanged(ImageVary imageVary)
        {
            ImageOriginalZoomChanged?.Invoke(imageVary);
        }

        public void OnImageCurrentZoomChanged(ImageVary imageVary)
        {
            ImageCurrentZoomChanged?.Invoke(imageVary);
        }

        public void OnImageCurrentPartZoomChanged(ImageVary imageVary)
        {
            ImageCurrentPartZoomChanged?.Invoke(imageVary);
        }

        public void OnHistogramImagesChanged(HistogramImages histogramImages)
        {
            HistogramImagesChanged?.Invoke(histogramImages);
        }

        /// <summary>
        /// Drops the stored images and every subscriber, so a closed document keeps no view alive.
        /// </summary>
        public void Dispose()
        {
            ImageOriginal = null;
            ImageCurrent = null;
            ImageOriginalZoom = null;
            ImageCurrentZoom = null;
            HistogramImages = null;

            ImageOriginalChanged = null;
            ImageCurrentChanged = null;
            ImageOriginalZoomChanged = null;
            ImageCurrentZoomChanged = null;
            ImageCurrentPartZoomChanged = null;
            HistogramImagesChanged = null;
        }

        /// <summary>
        /// Width and height swap when the orientation turns the image a quarter turn.
        /// </summary>
        private static System.Drawing.Size GetShownSize(System.Drawing.Size size, FlipRotateInfo flipRotateInfo)
        {
            return flipRotateInfo == null
                ? size
                : MiplFlipRotateHelper.GetFlipRotateSize(size, flipRotateInfo.GetImageOrientation());
        }

        #endregion
    }
}
