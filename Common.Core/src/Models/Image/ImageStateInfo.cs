/*
 * The values of a document's view state that the zoom calculations and the views read: zoom scale
 * and mode, pan position (image pixels, 0 meaning centred), DPI scale, the image's pixel size as
 * shown (cropped and turned) and the size of the grid that holds the image in WPF units.
 * ImagesGridSizeWithDpiScale is that grid in device pixels and follows the other two values.
 * ImageState keeps one instance that the calculation models share and hands out copies with its
 * change event.
 */
using System.Windows;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Информация о состоянии отображения изображения
    /// </summary>
    public class ImageStateInfo
    {
        /// <summary>
        /// Масштаб DPI: физические пиксели на одну единицу WPF (1 при 96 dpi)
        /// </summary>
        public double DpiScale { get; set; } = 1;

        /// <summary>
        /// Размер изображения в пикселях
        /// </summary>
        public System.Drawing.Size ImagePixelSize { get; set; }

        /// <summary>
        /// Размер грида для отображения изображения, в единицах WPF
        /// </summary>
        public Size ImagesGridSize { get; set; }

        /// <summary>
        /// Размер грида для отображения изображения, в физических пикселях
        /// </summary>
        public Size ImagesGridSizeWithDpiScale =>
            new Size(ImagesGridSize.Width * DpiScale, ImagesGridSize.Height * DpiScale);

        /// <summary>
        /// Масштаб изображения
        /// </summary>
        public double Scale { get; set; } = 1;

        /// <summary>
        /// Режим зума
        /// </summary>
        public ZoomModeEnum ZoomMode { get; set; } = ZoomModeEnum.Fit;

        /// <summary>
        /// Позиция изображения в пикселях изображения относительно центра
        /// </summary>
        public Point Position { get; set; }

        /// <summary>
        /// Копия с теми же значениями
        /// </summary>
        public ImageStateInfo Copy()
        {
            return new ImageStateInfo
            {
                DpiScale = DpiScale,
                ImagePixelSize = ImagePixelSize,
                ImagesGridSize = ImagesGridSize,
                Scale = Scale,
                ZoomMode = ZoomMode,
                Position = Position
            };
        }
    }
}
