/*
 * Computes the pan position used as currentPosition by PartImageCalculateModel, in image pixels
 * with 0 meaning centered. ZoomImageToPoint and MoveImage produce a candidate position, and both
 * pass it through CheckPositionImage. On each axis, CheckPositionImage limits the position to plus
 * or minus (imageSize * scale - grid) / (2 * scale), which is half the excess measured in image
 * pixels. It forces the position to 0 when the scaled image is smaller than the grid, so the
 * visible window never leaves the image.
 */
using System.Windows;
using Common.Core.Models.Image;

namespace Common.Core.Models.Zoom
{
    /// <summary>
    /// Модель для вычисления положения изображения при его зумировании
    /// </summary>
    public class ZoomPositionCalculateModel
    {
        private ImageStateInfo _imageStateInfo;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="imageStateInfo">Состояние информации о изображении</param>
        public ZoomPositionCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        /// <summary>
        /// Получить новую позицию для изображения, смещение относительно текущей
        /// </summary>
        /// <param name="scale">Масштаб изображения</param>
        /// <param name="pixelPoint">
        /// Координата на изображении, крторая должна оказаться под
        /// курсором-pixelPosition
        /// </param>
        /// <param name="pixelPosition">
        /// Текущая позиция окна в координатах пикселей изображения,
        /// в которых будет измерено смещение
        /// </param>
        /// <returns> Позиция окна в координатах пикселей изображения</returns>
        public Point ZoomImageToPoint(double scale, System.Drawing.Point pixelPoint, Point pixelPosition)
        {
            // First the unclamped position that puts pixelPoint under the cursor is solved, then
            // it is clamped. Near the image edges, clamping can leave the point slightly away from
            // the cursor.
            var offsetImage = GetImagePositionByPixelPoint(scale, pixelPoint, pixelPosition);
            var clipOffset = CheckPositionImage(offsetImage, scale);
            return clipOffset;
        }

        /// <summary>
        /// Изменить позицию картинки относительно текущей
        /// </summary>
        /// <param name="offset">Вектор смещения в WPF координатах</param>
        /// <param name="currentPosition">Текущая позиция окна в координатах пикселей изображения,
        /// в которых будет измерено смещение</param>
        /// <param name="scale">Масштаб изображения</param>
        /// <returns>Новая позиция окна в координатах пикселей изображения</returns>
        public Point MoveImage(Vector offset, Point currentPosition, double scale)
        {
            // The drag vector goes from WPF units to device pixels (times DpiScale) and then to
            // image pixels (divided by scale). Example: a 30-unit drag at DpiScale 1.5 and scale 3
            // adds 15 image pixels.
            var offsetImage = new Point(currentPosition.X + offset.X * _imageStateInfo.DpiScale / scale,
                currentPosition.Y + offset.Y * _imageStateInfo.DpiScale / scale);
            var clipOffset = CheckPositionImage(offsetImage, scale);

            return clipOffset;
        }

        /// <summary>
        /// Получить новую позицию окна для изображения
        /// </summary>
        /// <param name="scale">Масштаб изображения</param>
        /// <param name="pixelPoint">Координата на изображении, крторая должна оказаться под курсором-pixelPosition</param>
        /// <param name="pixelPosition">Текущая позиция окна в координатах пикселей изображения,в которых будет измерено смещение</param>
        /// <returns>Новая позиция окна в координатах пикселей изображения</returns>
        public Point GetImagePositionByPixelPoint(double scale, System.Drawing.Point pixelPoint, Point pixelPosition)
        {
            var xImage = 0d;

            // On an axis where the scaled image fits the grid, the position stays 0.
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                // pixelPosition is treated as a screen position: it is scaled by DpiScale / scale,
                // and the equation pixel = centered offset - position + cursor is solved for the
                // position. Example: width 4000, scale 0.5, grid 1000, cursor 100 at DpiScale 1,
                // pixelPoint 1200 gives 1000 + 200 - 1200 = 0.
                xImage = (_imageStateInfo.ImagePixelSize.Width * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale) +
                         pixelPosition.X * _imageStateInfo.DpiScale / scale - pixelPoint.X;
            }

            var yImage = 0d;

            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yImage = (_imageStateInfo.ImagePixelSize.Height * scale -
                          _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale) +
                         pixelPosition.Y * _imageStateInfo.DpiScale / scale - pixelPoint.Y;
            }

            return new Point(xImage, yImage);
        }

        /// <summary>
        /// Проверка на возможность перемещения изображения
        /// </summary>
        /// <param name="scale">Масштаб изображения</param>
        /// <returns>Возможность перемещения изображения</returns>
        public bool IsCanMoveImage(double scale)
        {
            // The image can move when either axis exceeds the grid; it is fixed only when both
            // axes fit.
            if (_imageStateInfo.ImagePixelSize.Width * scale <=
                _imageStateInfo.ImagesGridSizeWithDpiScale.Width &&
                _imageStateInfo.ImagePixelSize.Height * scale <=
                _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Проверка заданной позиции изображения на возможность ее установки
        /// </summary>
        /// <param name="position">Позиция для проверки</param>
        /// <param name="scale">Масштаб изображения</param>
        /// <returns>Позиция окна в координатах пикселей изображения, 
        /// в которых будет измерено смещение</returns>
        public Point CheckPositionImage(Point position, double scale)
        {
            var posX = position.X;
            var posY = position.Y;

            // Example: width 4000, scale 0.5, grid 1000 gives a limit of 1000. Position 1000 puts
            // column 0 at the left edge, and position -1000 puts column 4000 at the right edge.
            var maximumDisplacementX = (_imageStateInfo.ImagePixelSize.Width * scale -
                                        _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale);
            var maximumDisplacementY = (_imageStateInfo.ImagePixelSize.Height * scale -
                                        _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale);

            // The limit is negative here, so the position is set to 0 directly instead of being
            // clamped.
            if (_imageStateInfo.ImagePixelSize.Width * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                posX = 0;
            }
            else
            {
                if (posX > maximumDisplacementX)
                {
                    posX = maximumDisplacementX;
                }

                if (posX < -maximumDisplacementX)
                {
                    posX = -maximumDisplacementX;
                }
            }

            if (_imageStateInfo.ImagePixelSize.Height * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                posY = 0;
            }
            else
            {
                if (posY > maximumDisplacementY)
                {
                    posY = maximumDisplacementY;
                }

                if (posY < -maximumDisplacementY)
                {
                    posY = -maximumDisplacementY;
                }
            }

            return new Point(posX, posY);
        }
    }
}
