/*
 * Builds settings for exporting the whole current image in export mode at full quality, with crop
 * applied, no cache and no abort.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class ExportSettingsHelper
    {
        public RenderSetting CreateRenderSettingForExport(IImageStorage imageStorage, Size resultSize)
        {
            var imageSize = imageStorage.ImageInfo.CurrentImageSize;

            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(Point.Empty, imageSize),
                ProcessingSize = resultSize,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = true,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false
            };

            // Unlike the other helpers, this one fills ImageResultSize with the requested size.
            return new RenderSetting(false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = resultSize,
                ProcessingRender = ProcessingRenderEnum.NoOperations
            };
        }
    }
}
