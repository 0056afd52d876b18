/*
 * Converts between screen (WPF) positions, image pixels and normalized 0..1 image coordinates for
 * a zoomed and panned image. Every method uses one offset rule. When the scaled image is wider (or
 * taller) than the grid, the image pixel at the grid's left (or top) edge is (imageSize * scale -
 * grid) / (2 * scale) - currentPosition. That is the centered offset minus the pan position, in
 * image pixels, so position 0 means centered. When the image fits on that axis, the offset is 0.
 * Screen positions are multiplied by DpiScale to get device pixels and divided by scale to get
 * image pixels.
 */
using System;
using System.Windows;
using Common.Core.Models.Image;

namespace Common.Core.Models.Zoom
{
    /// <summary>
    /// Модель для вычисления размера и положения картинки для вывода на экран
    /// </summary>
    public class PartImageCalculateModel
    {
        private ImageStateInfo _imageStateInfo;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="imageStateInfo">Состояние информации о изображении</param>
        public PartImageCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        /// <summary>
        /// Расчет размера картинки равного размеру окна для вывода на экран, в пикселях
        /// </summary>
        /// <param name="scale">Масштаб изображения</param>
        /// <param name="currentPosition">Позиция на экране</param>
        /// <returns>Координата на изображении и размер компонента в пикселях</returns>
        public System.Drawing.Rectangle GetVisibleImageRect(double scale, Point currentPosition)
        {
            // When scale is 0 or the grid is 1 pixel or less, the whole image is returned. This
            // also keeps the divisions by scale below from running with zero.
            if (!IsImageStateInfoInit(scale))
            {
                return new System.Drawing.Rectangle(0, 0, _imageStateInfo.ImagePixelSize.Width, _imageStateInfo.ImagePixelSize.Height);
            }

            var xImage = 0;
            var widthImage = _imageStateInfo.ImagePixelSize.Width;

            // Both sides are rounded before the comparison, so an excess smaller than one pixel
            // does not start cropping.
            if ((int)Math.Round(_imageStateInfo.ImagePixelSize.Width * scale) >
                (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Width))
            {
                // Example: width 4000, scale 0.5, grid 1000. The scaled width of 2000 exceeds
                // 1000, so xImage = 1000 - X and the width becomes 1000 / 0.5 = 2000. At X = 0
                // that shows columns 1000 to 2999; at X = 200 it starts at column 800.
                xImage = (int)Math.Round((_imageStateInfo.ImagePixelSize.Width * scale -
                                          _imageStateInfo.ImagesGridSizeWithDpiScale.Width) /
                                         (2 * scale) - currentPosition.X);
                widthImage = (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Width / scale);
            }

            var yImage = 0;
            var heightImage = _imageStateInfo.ImagePixelSize.Height;

            if ((int)Math.Round(_imageStateInfo.ImagePixelSize.Height * scale) >
                (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Height))
            {
                yImage = (int)Math.Round((_imageStateInfo.ImagePixelSize.Height * scale -
                                          _imageStateInfo.ImagesGridSizeWithDpiScale.Height) /
                                         (2 * scale) - currentPosition.Y);
                heightImage = (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Height / scale);
            }

            return new System.Drawing.Rectangle(xImage, yImage, widthImage, heightImage);
        }

        /// <summary>
        /// Расчет координаты мыши на изображении в пикселях
        /// </summary>
        /// <param name="scale">Масштаб картинки</param>
        /// <param name="currentPosition">Позиция окна отображения картинки</param>
        /// <param name="mousePosition">Позиция курсора на экране</param>
        /// <returns>Координата на изображении в пикселях</returns>
        public System.Drawing.Point GetImagePointInPixel(double scale, Point currentPosition, Point mousePosition)
        {
            var xImage = 0d;

            // Unlike GetVisibleImageRect, this compares unrounded values and has no scale guard.
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                xImage = (_imageStateInfo.ImagePixelSize.Width * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale) - currentPosition.X;
            }

            var yImage = 0d;

            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yImage = (_imageStateInfo.ImagePixelSize.Height * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale) - currentPosition.Y;
            }

            // Rounds to the nearest pixel. Example: scale 2, DpiScale 1.5, xImage 100, mouse X 40
            // gives 100 + 40 * 1.5 / 2 = 130.
            var mousePointX =
                (int)Math.Round(xImage + mousePosition.X * _imageStateInfo.DpiScale / scale);
            var mousePointY =
                (int)Math.Round(yImage + mousePosition.Y * _imageStateInfo.DpiScale / scale);
            return new System.Drawing.Point(mousePointX, mousePointY);
        }

        /// <summary>
        /// Вычисляет позицию отрисованного пиксела для отрисовки (в WPF) виртуального курсора
        /// </summary>
        /// <param name="scale">Масштаб изображения</param>
        /// <param name="currentPosition">Текущая позиция</param>
        /// <param name="imagePoint">Выбранная точка на изображении относительно квадратика (1x1)</param>
        /// <returns>Позиция курсора для отрисовки в WPF координах</returns>
        public Point GetPixelPointFromImagePoint(double scale, Point currentPosition, Point imagePoint)
        {
            var xImage = 0d;

            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                xImage = (_imageStateInfo.ImagePixelSize.Width * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale) - currentPosition.X;
            }

            var yImage = 0d;

            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yImage = (_imageStateInfo.ImagePixelSize.Height * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale) - currentPosition.Y;
            }
            // The inverse of GetImagePoint: normalized value to image pixel, minus the edge
            // offset, times scale, divided by DpiScale. Example: width 1000, point 0.3, xImage
            // 100, scale 2, DpiScale 1.5 gives (300 - 100) / 1.5 * 2 = 266.7 WPF units.
            var x = (imagePoint.X * _imageStateInfo.ImagePixelSize.Width - xImage) / _imageStateInfo.DpiScale * scale;
            var y = (imagePoint.Y * _imageStateInfo.ImagePixelSize.Height - yImage) / _imageStateInfo.DpiScale * scale;
            return new Point(x, y);
        }

        /// <summary>
        /// Вычислить координаты мыши на изображении относительно квадратика с размером 1x1
        /// </summary>
        /// <param name="scale">Масштаб изображения</param>
        /// <param name="currentPosition">Позиция(координаты) левого верхнего угла грида с картинкой</param>
        /// <param name="mousePosition">Позиция(координаты) курсора на экране</param>
        /// <returns>Координата точки на изображении для наложения режимов градиента 
        /// по отношению к квадратику с размером 1x1</returns>
        public Point GetImagePoint(double scale, Point currentPosition, Point mousePosition)
        {
            var xImage = 0d;

            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                xImage = (_imageStateInfo.ImagePixelSize.Width * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale) - currentPosition.X;
            }

            var yImage = 0d;

            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yImage = (_imageStateInfo.ImagePixelSize.Height * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale) - currentPosition.Y;
            }

            // The same mapping as GetImagePointInPixel, kept as a double without rounding.
            xImage = xImage + mousePosition.X * _imageStateInfo.DpiScale / scale;
            yImage = yImage + mousePosition.Y * _imageStateInfo.DpiScale / scale;
            // Dividing by the image size normalizes the result. Points off the image give values
            // below 0 or above 1.
            return new Point(xImage / (_imageStateInfo.ImagePixelSize.Width),
                yImage / (_imageStateInfo.ImagePixelSize.Height));
        }

        /// <summary>
        /// Расчет размера картинки для отрисовки при условии, что картинка должна уместиться в окно
        /// с учетом масштабирования и без mouse-курсора
        /// </summary>
        /// <param name="scale">Масштаб картинки</param>
        /// <returns>Размер картинки в пикселях с учетом масштаба</returns>
        public Size GetPartImageSize(double scale)
        {
            // If either grid side is zero, the result is Size.Empty.
            if (_imageStateInfo.ImagesGridSizeWithDpiScale.Width == 0 ||
                _imageStateInfo.ImagesGridSizeWithDpiScale.Height == 0)
            {
                return Size.Empty;
            }

            var visibleImageWidth = _imageStateInfo.ImagesGridSizeWithDpiScale.Width;
            var visibleImageHeight = _imageStateInfo.ImagesGridSizeWithDpiScale.Height;

            // Each side is the smaller of the grid and the scaled image, in device pixels.
            // Example: a 1500x900 grid and a 1000x800 image at scale 1 give 1000x800.
            if (_imageStateInfo.ImagePixelSize.Width * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                visibleImageWidth = _imageStateInfo.ImagePixelSize.Width * scale;
            }

            if (_imageStateInfo.ImagePixelSize.Height * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                visibleImageHeight = _imageStateInfo.ImagePixelSize.Height * scale;
            }

            return new Size(visibleImageWidth, visibleImageHeight);
        }

        private bool IsImageStateInfoInit(double scale)
        {
            if (scale == 0 || _imageStateInfo.ImagesGridSizeWithDpiScale.Width <= 1
                           || _imageStateInfo.ImagesGridSizeWithDpiScale.Height <= 1)
            {
                return false;
            }

            return true;
        }
    }
}
