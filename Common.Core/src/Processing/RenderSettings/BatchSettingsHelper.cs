/*
 * Builds render settings for batch processing. Both variants cover the whole original image from
 * its top-left corner and scale it to the target size. Both apply crop, skip the cache, cannot be
 * aborted and use the NoOperations render kind.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class BatchSettingsHelper
    {
        public RenderSetting CreateRenderSettingForPreview(Size originalSize, Size targetSize)
        {
            // The preview variant renders in preview quality outside export mode, for example a
            // 6000x4000 original into a 300x200 target.
            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(Point.Empty, originalSize),
                ProcessingSize = targetSize,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = true,
                IsUseCache = false
            };

            return new RenderSetting(false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = ProcessingRenderEnum.NoOperations
            };
        }

        public RenderSetting CreateRenderSetting(Size originalSize, Size targetSize)
        {
            // This variant switches to export mode at full quality. ImageResultSize stays empty
            // here, unlike in the export helper's settings.
            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(Point.Empty, originalSize),
                ProcessingSize = targetSize,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = true,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false
            };

            return new RenderSetting(false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = ProcessingRenderEnum.NoOperations
            };
        }
    }
}
