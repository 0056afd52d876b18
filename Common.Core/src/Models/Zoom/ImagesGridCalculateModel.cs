/*
 * Computes grid sizes for showing the image, using ImageStateInfo's DpiScale and image pixel size.
 * GetFitToScreenGridSize returns the area, in device pixels, that a fitted image may fill.
 * CalculateImageGrid returns the WPF size of the grid that holds the image at a given scale. The
 * grid shrinks to the scaled image on axes where the image is smaller, and the result is snapped
 * to whole device pixels.
 */
using System;
using System.Windows;
using Common.Core.Models.Image;

namespace Common.Core.Models.Zoom
{
    /// <summary>
    /// Модель для вычисления значений связанных с размерами грида для отрисовки
    /// </summary>
    public class ImagesGridCalculateModel
    {
        private ImageStateInfo _imageStateInfo;
        
        private const double _fitToScreenHorizontalMargin = 0;
        /// <summary>
        /// Applied to both the top and the bottom, so fit-to-screen height loses 80 device pixels.
        /// </summary>
        private const double _fitToScreenVerticalMargin = 40;

        private const double _partImageHorizontalMargin = 0;
        private const double _partImageVerticalMargin = 0;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="imageStateInfo">Состояние информации о изображении</param>
        public ImagesGridCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        /// <summary>
        /// Получить размер грида для отображения "вписанного" в рабочую область изображения
        /// </summary>
        /// <param name="parentGridSize">Размер родительского грида, в котором отображается картинка</param>
        /// <returns>Размер грида для отображения "вписанного" в рабочую область изображения</returns>
        public Size GetFitToScreenGridSize(Size parentGridSize)
        {
            // Only when both sides are zero is Size.Empty returned. Example: a 1000x600 parent at
            // DpiScale 1.5 gives 1500 x (900 - 80) = 1500x820.
            if (parentGridSize.Width == 0 && parentGridSize.Height == 0)
            {
                return Size.Empty;
            }

            return new Size(
                parentGridSize.Width * _imageStateInfo.DpiScale - _fitToScreenHorizontalMargin,
                parentGridSize.Height * _imageStateInfo.DpiScale - _fitToScreenVerticalMargin * 2);
        }

        /// <summary>
        /// Рассчитать размер грида для отрисовки изображения
        /// </summary>
        /// <param name="parentGrid">Размер родительского грида, в котором отображается картинка</param>
        /// <param name="scale">Масштаб картинки</param>
        /// <returns>Размер грида для отображения части изображения</returns>
        public Size CalculateImageGrid(Size parentGrid, double scale)
        {
            // If either side is zero, the result is 0x0.
            if (parentGrid.Width == 0 || parentGrid.Height == 0)
            {
                return new Size(0, 0);
            }

            var gridWidth = parentGrid.Width * _imageStateInfo.DpiScale - _partImageHorizontalMargin;
            var gridHeight = parentGrid.Height * _imageStateInfo.DpiScale - _partImageVerticalMargin;

            // The sides shrink only if the scaled image fits the width, or fits the height less
            // the fit-to-screen margins. Example at DpiScale 1 with an 800x600 parent and a
            // 1000x500 image: scale 0.5 gives 500x250, so the grid becomes 500x250; scale 2 gives
            // 2000x1000, which fits neither side, so the grid stays 800x600.
            if (scale * _imageStateInfo.ImagePixelSize.Width <=
                parentGrid.Width * _imageStateInfo.DpiScale - _partImageHorizontalMargin
                || scale * _imageStateInfo.ImagePixelSize.Height <=
                parentGrid.Height * _imageStateInfo.DpiScale - _fitToScreenVerticalMargin * 2)
            {
                if (scale * _imageStateInfo.ImagePixelSize.Width < gridWidth)
                    gridWidth = scale * _imageStateInfo.ImagePixelSize.Width;

                if (scale * _imageStateInfo.ImagePixelSize.Height < gridHeight)
                    gridHeight = scale * _imageStateInfo.ImagePixelSize.Height;
            }

            // Converts back from device pixels to WPF units before snapping.
            return new Size(RoundSide(gridWidth / _imageStateInfo.DpiScale),
                RoundSide(gridHeight / _imageStateInfo.DpiScale));
        }

        /// <summary>
        /// Snaps a WPF length to a whole number of device pixels. Example at DpiScale 1.25: 333.3
        /// becomes 416.6 device pixels, rounds to 417, and returns 333.6.
        /// </summary>
        private double RoundSide(double wpfPoints)
        {
            var dpiScale = _imageStateInfo.DpiScale;
            var oneDevicePixelInWpf = 1f / dpiScale;
            wpfPoints = Math.Round(wpfPoints * dpiScale);
            wpfPoints *= oneDevicePixelInWpf;

            return wpfPoints;
        }
    }
}
