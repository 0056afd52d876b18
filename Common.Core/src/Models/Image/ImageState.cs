/*
 * A document's view state: zoom scale and mode, fit-to-screen scale, pan position, DPI scale, the
 * parent grid the view offers and the image grid inside it. One ImageStateInfo holds the values
 * the zoom models read; the three models in Models/Zoom do every size, rectangle, point and
 * position calculation. Fit mode follows the fit-to-screen scale whenever the image, the parent
 * grid or the DPI changes; any other scale is kept and the position is clamped again. Zoom steps
 * run through a fixed list of scales together with the fit-to-screen scale, and a scale never
 * goes below the smaller of the fit scale and the first step, nor above the larger of the fit
 * scale and the last step. Each changed value raises its own event, then ImageStateInfoChanged
 * carries a copy of the info. Changes that move the visible part without changing scale, grid or
 * DPI (a new image size or crop, ZoomImageToPoint) are bracketed by ImageUpdating and
 * ImageUpdated, so the zoom views render the new part; pans through MoveImage are bracketed by the
 * view itself.
 */
using System;
using System.Linq;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Zoom;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Size = System.Windows.Size;
using Point = System.Windows.Point;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Состояние изображения документа для отображения
    /// </summary>
    public class ImageState : IImageState
    {
        #region Fields

        /// <summary>
        /// Dots per inch at which one WPF unit is one device pixel.
        /// </summary>
        private const double _dpiAtScaleOne = 96;

        /// <summary>
        /// A low-resolution render has half the sides of the zoom render.
        /// </summary>
        private const double _lowImageScale = 0.5;

        /// <summary>
        /// Relative difference under which two scales count as the same zoom step.
        /// </summary>
        private const double _scaleTolerance = 0.001;

        /// <summary>
        /// Масштабы шагов зума
        /// </summary>
        private static readonly double[] _zoomSteps = { 0.1, 0.25, 0.5, 0.75, 1, 1.5, 2, 3, 4, 6, 8 };

        private readonly ImageStateInfo _imageStateInfo;
        private readonly ImagesGridCalculateModel _imagesGridCalculateModel;
        private readonly PartImageCalculateModel _partImageCalculateModel;
        private readonly ZoomPositionCalculateModel _zoomPositionCalculateModel;

        /// <summary>
        /// Size the view offers for the image, in WPF units; 0x0 until the view reports it.
        /// </summary>
        private Size _parentGridSize = new Size(0, 0);

        /// <summary>
        /// Stays at 1 until both the image size and the parent grid are known.
        /// </summary>
        private double _fitToScreenScale = 1;

        #endregion

        #region Constructors

        public ImageState()
        {
            _imageStateInfo = new ImageStateInfo();
            _imagesGridCalculateModel = new ImagesGridCalculateModel(_imageStateInfo);
            _partImageCalculateModel = new PartImageCalculateModel(_imageStateInfo);
            _zoomPositionCalculateModel = new ZoomPositionCalculateModel(_imageStateInfo);
            ImageLoadState = new ImageLoadState();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The live instance the zoom models read; ImageStateInfoChanged hands out copies.
        /// </summary>
        public ImageStateInfo ImageStateInfo => _imageStateInfo;

        public ImageLoadState ImageLoadState { get; set; }

        #endregion

        #region Events

        public event Action<Point> PositionChanged;

        public event Action<double> ScaleChanged;

        public event Action<double> FitToScreenScaleChanged;

        public event Action<ZoomModeEnum> ZoomModeChanged;

        public event Action<bool> IsCompareVisibleChanged;

        public event Action<Size> ImagesGridSizeChanged;

        public event Action<ImageStateInfo> ImageStateInfoChanged;

        public event Action ImageUpdating;

        public event Action ImageUpdated;

        #endregion

        #region Public methods

        /// <summary>
        /// A new image starts in the default zoom mode, centred.
        /// </summary>
        public void InitImageState(System.Drawing.Size fullImageSize)
        {
            ImageUpdating?.Invoke();
            var before = TakeSnapshot();

            _imageStateInfo.ImagePixelSize = fullImageSize;
            _imageStateInfo.ZoomMode = GetDefaultZoomMode();
            _imageStateInfo.Position = new Point();
            UpdateFitToScreenScale();
            SetScale(_fitToScreenScale);

            RaiseChanges(before);
            ImageUpdated?.Invoke();
        }

        /// <summary>
        /// The isUseDpiScale flag reads the display's scale; without it one WPF unit is one device
        /// pixel.
        /// </summary>
        public void LoadMode(Size parentGridSize, bool isUseDpiScale)
        {
            var before = TakeSnapshot();

            _imageStateInfo.DpiScale = isUseDpiScale ? MonitorInfo.ScaleDpi : 1;
            SetParentGridSize(parentGridSize);
            ApplyLayout();

            RaiseChanges(before);
        }

        /// <summary>
        /// The shown size is the full size with width and height swapped by a quarter turn; the
        /// zoom mode is kept.
        /// </summary>
        public void UpdateImageState(System.Drawing.Size fullImageSize, FlipRotateInfo flipRotateInfo)
        {
            ImageUpdating?.Invoke();
            var before = TakeSnapshot();

            _imageStateInfo.ImagePixelSize = flipRotateInfo == null
                ? fullImageSize
                : MiplFlipRotateHelper.GetFlipRotateSize(fullImageSize, flipRotateInfo.GetImageOrientation());
            ApplyLayout();

            RaiseChanges(before);
            ImageUpdated?.Invoke();
        }

        public void ZoomScaleStepChange(bool isIncrease)
        {
            var before = TakeSnapshot();

            ChangeScaleAroundCentre(GetStepScale(isIncrease));

            RaiseChanges(before);
        }

        public void ZoomScaleChange(double scale)
        {
            var before = TakeSnapshot();

            ChangeScaleAroundCentre(scale);

            RaiseChanges(before);
        }

        /// <summary>
        /// Only the sign of scaleDelta counts: a positive value is one step in, a negative one
        /// step out. The image pixel under newPosition stays under it.
        /// </summary>
        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            if (scaleDelta == 0)
            {
                return;
            }

            var before = TakeSnapshot();

            var scale = ClampScale(GetStepScale(scaleDelta > 0));
            ChangeScaleAroundPoint(scale, GetZoomModeForScale(scale), newPosition);

            RaiseChanges(before);
        }

        /// <summary>
        /// Fit goes to the fit-to-screen scale, Zoom100 to scale 1, keeping the image pixel under
        /// newPosition where the image is larger than the grid.
        /// </summary>
        public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition)
        {
            var before = TakeSnapshot();

            ChangeScaleAroundPoint(GetScaleForZoomMode(zoomMode), zoomMode, newPosition);

            RaiseChanges(before);
        }

        public void ZoomImageToPoint(Point newZoomPosition)
        {
            ImageUpdating?.Invoke();
            var before = TakeSnapshot();

            var pixelPoint = GetImagePointInPixel(newZoomPosition);
            var gridCentre = new Point(_imageStateInfo.ImagesGridSize.Width / 2, _imageStateInfo.ImagesGridSize.Height / 2);
            _imageStateInfo.Position = _zoomPositionCalculateModel.ZoomImageToPoint(_imageStateInfo.Scale, pixelPoint, gridCentre);

            RaiseChanges(before);
            ImageUpdated?.Invoke();
        }

        /// <summary>
        /// currentPosition is the pan position, in image pixels, that the offset is measured from.
        /// </summary>
        public void MoveImage(Vector offset, Point currentPosition)
        {
            var before = TakeSnapshot();

            _imageStateInfo.Position = _zoomPositionCalculateModel.MoveImage(offset, currentPosition, _imageStateInfo.Scale);

            RaiseChanges(before);
        }

        public void ParentGridSizeChanged(Size size)
        {
            var before = TakeSnapshot();

            SetParentGridSize(size);
            ApplyLayout();

            RaiseChanges(before);
        }

        /// <summary>
        /// dpi is in dots per inch, 96 being a scale of 1.
        /// </summary>
        public void DpiChanged(double dpi)
        {
            var before = TakeSnapshot();

            _imageStateInfo.DpiScale = dpi / _dpiAtScaleOne;
            ApplyLayout();

            RaiseChanges(before);
        }

        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            var before = TakeSnapshot();

            var scale = GetScaleForZoomMode(zoomMode);
            _imageStateInfo.ZoomMode = zoomMode;
            SetScale(scale);
            _imageStateInfo.Position = _zoomPositionCalculateModel.CheckPositionImage(_imageStateInfo.Position, scale);

            RaiseChanges(before);
        }

        public bool IsCanMoveImage()
        {
            return _zoomPositionCalculateModel.IsCanMoveImage(_imageStateInfo.Scale);
        }

        /// <summary>
        /// Raised on every call, also when the value stays the same, because the state offers no
        /// getter: a view loading a document learns the reset this way.
        /// </summary>
        public void SetIsCompareVisible(bool isVisible)
        {
            IsCompareVisibleChanged?.Invoke(isVisible);
        }

        public System.Drawing.Rectangle GetVisibleImageRect()
        {
            return _partImageCalculateModel.GetVisibleImageRect(_imageStateInfo.Scale, _imageStateInfo.Position);
        }

        public System.Drawing.Point GetImagePointInPixel(Point mousePosition)
        {
            return _partImageCalculateModel.GetImagePointInPixel(_imageStateInfo.Scale, _imageStateInfo.Position, mousePosition);
        }

        public Point GetPixelPointFromImagePoint(Point imagePoint)
        {
            return _partImageCalculateModel.GetPixelPointFromImagePoint(_imageStateInfo.Scale, _imageStateInfo.Position, imagePoint);
        }

        public Point GetImagePoint(Point mousePosition)
        {
            return _partImageCalculateModel.GetImagePoint(_imageStateInfo.Scale, _imageStateInfo.Position, mousePosition);
        }

        public System.Drawing.Size GetImageSize()
        {
            return _imageStateInfo.ImagePixelSize;
        }

        public Size GetPartImageSize()
        {
            return _partImageCalculateModel.GetPartImageSize(_imageStateInfo.Scale);
        }

        public double GetFitToScreenScale()
        {
            return _fitToScreenScale;
        }

        public System.Drawing.Size GetLowImageSize(System.Drawing.Size imageSize)
        {
            return ScaleSize(imageSize, _imageStateInfo.Scale * _lowImageScale);
        }

        public System.Drawing.Size GetZoomImageSize(System.Drawing.Size imageSize)
        {
            return ScaleSize(imageSize, _imageStateInfo.Scale);
        }

        /// <summary>
        /// The size of the render of the part of the image now visible.
        /// </summary>
        public System.Drawing.Size GetZoomImageSize()
        {
            return GetZoomImageSize(GetVisibleImageRect().Size);
        }

        public System.Drawing.Size GetFitToScreenImageSize(System.Drawing.Size imageSize)
        {
            return ScaleSize(imageSize, _fitToScreenScale);
        }

        public ZoomModeEnum GetDefaultZoomMode()
        {
            return ZoomModeEnum.Fit;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Size.Empty, which WPF uses for "no size", counts as 0x0.
        /// </summary>
        private void SetParentGridSize(Size size)
        {
            _parentGridSize = size.IsEmpty ? new Size(0, 0) : size;
        }

        /// <summary>
        /// After a change of image size, parent grid or DPI: Fit mode takes the new fit scale, any
        /// other scale is kept within the limits, and the position is clamped to the new grid.
        /// </summary>
        private void ApplyLayout()
        {
            UpdateFitToScreenScale();

            var scale = _imageStateInfo.ZoomMode == ZoomModeEnum.Fit
                ? _fitToScreenScale
                : ClampScale(_imageStateInfo.Scale);
            SetScale(scale);
            _imageStateInfo.Position = _zoomPositionCalculateModel.CheckPositionImage(_imageStateInfo.Position, scale);
        }

        /// <summary>
        /// The fit scale is the largest that shows the whole image inside the fit-to-screen grid.
        /// It is kept as it was while the image or the grid has no area.
        /// </summary>
        private void UpdateFitToScreenScale()
        {
            var imageSize = _imageStateInfo.ImagePixelSize;
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
            {
                return;
            }

            Size fitGrid;
            try
            {
                fitGrid = _imagesGridCalculateModel.GetFitToScreenGridSize(_parentGridSize);
            }
            catch (ArgumentException)
            {
                // A parent grid lower than the fit-to-screen margins gives a negative height,
                // which Size refuses; no fit is possible then.
                return;
            }

            if (fitGrid.IsEmpty || fitGrid.Width <= 0 || fitGrid.Height <= 0)
            {
                return;
            }

            _fitToScreenScale = Math.Min(fitGrid.Width / imageSize.Width, fitGrid.Height / imageSize.Height);
        }

        /// <summary>
        /// The grid depends on the scale, so both are set together.
        /// </summary>
        private void SetScale(double scale)
        {
            _imageStateInfo.Scale = scale;
            _imageStateInfo.ImagesGridSize = _imagesGridCalculateModel.CalculateImageGrid(_parentGridSize, scale);
        }

        /// <summary>
        /// The pan position is measured from the centre in image pixels, so keeping it keeps the
        /// image pixel at the centre of the grid.
        /// </summary>
        private void ChangeScaleAroundCentre(double scale)
        {
            scale = ClampScale(scale);
            var zoomMode = GetZoomModeForScale(scale);
            if (zoomMode == ZoomModeEnum.Fit)
            {
                scale = _fitToScreenScale;
            }

            _imageStateInfo.ZoomMode = zoomMode;
            SetScale(scale);
            _imageStateInfo.Position = _zoomPositionCalculateModel.CheckPositionImage(_imageStateInfo.Position, scale);
        }

        /// <summary>
        /// The mouse position is relative to the image grid, which stays centred in the parent
        /// grid; when the grid changes size with the scale, the point moves by half the change.
        /// </summary>
        private void ChangeScaleAroundPoint(double scale, ZoomModeEnum zoomMode, Point mousePosition)
        {
            var pixelPoint = GetImagePointInPixel(mousePosition);
            var gridBefore = _imageStateInfo.ImagesGridSize;

            _imageStateInfo.ZoomMode = zoomMode;
            SetScale(scale);

            var gridAfter = _imageStateInfo.ImagesGridSize;
            var pointInGrid = new Point(mousePosition.X + (gridAfter.Width - gridBefore.Width) / 2,
                mousePosition.Y + (gridAfter.Height - gridBefore.Height) / 2);
            _imageStateInfo.Position = _zoomPositionCalculateModel.ZoomImageToPoint(scale, pixelPoint, pointInGrid);
        }

        private double GetScaleForZoomMode(ZoomModeEnum zoomMode)
        {
            return zoomMode == ZoomModeEnum.Fit ? _fitToScreenScale : 1;
        }

        private ZoomModeEnum GetZoomModeForScale(double scale)
        {
            return IsSameScale(scale, _fitToScreenScale) ? ZoomModeEnum.Fit : ZoomModeEnum.Zoom100;
        }

        /// <summary>
        /// The next larger or smaller of the zoom steps and the fit scale; the present scale when
        /// there is none.
        /// </summary>
        private double GetStepScale(bool isIncrease)
        {
            var scale = _imageStateInfo.Scale;
            var stops = _zoomSteps.Concat(new[] { _fitToScreenScale }).OrderBy(step => step).ToList();

            var next = isIncrease
                ? stops.FirstOrDefault(step => step > scale && !IsSameScale(step, scale))
                : stops.LastOrDefault(step => step < scale && !IsSameScale(step, scale));

            return next > 0 ? next : scale;
        }

        private double ClampScale(double scale)
        {
            var minScale = Math.Min(_fitToScreenScale, _zoomSteps.First());
            var maxScale = Math.Max(_fitToScreenScale, _zoomSteps.Last());

            return Math.Max(minScale, Math.Min(maxScale, scale));
        }

        private static bool IsSameScale(double first, double second)
        {
            return Math.Abs(first - second) <= _scaleTolerance * Math.Max(first, second);
        }

        /// <summary>
        /// A side that is not empty stays at least one pixel.
        /// </summary>
        private static System.Drawing.Size ScaleSize(System.Drawing.Size size, double scale)
        {
            var width = (int)Math.Round(size.Width * scale);
            var height = (int)Math.Round(size.Height * scale);

            return new System.Drawing.Size(size.Width > 0 ? Math.Max(1, width) : 0,
                size.Height > 0 ? Math.Max(1, height) : 0);
        }

        private (ImageStateInfo Info, double FitToScreenScale) TakeSnapshot()
        {
            return (_imageStateInfo.Copy(), _fitToScreenScale);
        }

        /// <summary>
        /// Raises the event of each value that differs from the snapshot, then one
        /// ImageStateInfoChanged with a copy when any info value changed.
        /// </summary>
        private void RaiseChanges((ImageStateInfo Info, double FitToScreenScale) before)
        {
            var info = _imageStateInfo;
            var isScaleChanged = !info.Scale.Equals(before.Info.Scale);
            var isZoomModeChanged = info.ZoomMode != before.Info.ZoomMode;
            var isGridChanged = info.ImagesGridSize != before.Info.ImagesGridSize;
            var isPositionChanged = info.Position != before.Info.Position;
            var isInfoChanged = isScaleChanged || isZoomModeChanged || isGridChanged || isPositionChanged
                                || !info.DpiScale.Equals(before.Info.DpiScale)
                                || info.ImagePixelSize != before.Info.ImagePixelSize;

            if (!_fitToScreenScale.Equals(before.FitToScreenScale))
            {
                FitToScreenScaleChanged?.Invoke(_fitToScreenScale);
            }

            if (isScaleChanged)
            {
                ScaleChanged?.Invoke(info.Scale);
            }

            if (isZoomModeChanged)
            {
                ZoomModeChanged?.Invoke(info.ZoomMode);
            }

            if (isGridChanged)
            {
                ImagesGridSizeChanged?.Invoke(info.ImagesGridSize);
            }

            if (isPositionChanged)
            {
                PositionChanged?.Invoke(info.Position);
            }

            if (isInfoChanged)
            {
                ImageStateInfoChanged?.Invoke(info.Copy());
            }
        }

        #endregion
    }
}
