/*
 * Builds render settings for cropping. After a crop the fit-to-screen view renders the cropped
 * image, from its top-left corner at the crop's size or, with no crop, at the image's own size,
 * with the render kind the caller gives; it applies crop, uses the cache and may be aborted. The
 * image without crop is rendered whole, from the image's own size, at the fit-to-screen size and
 * without applying the crop; that request feeds a one-off copy processing whose caller waits for
 * it, so it skips the cache and cannot be aborted.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class CropSettingsHelper
    {
        public RenderSetting CreateRenderSettingForFitToScreen(ProcessingRenderEnum processingRender, IImageStorage imageStorage, ICropAdjustment cropAdjustment)
        {
            var imageSize = cropAdjustment?.CropSize ?? imageStorage.ImageInfo.ImageSize;

            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(Point.Empty, imageSize),
                ProcessingSize = imageStorage.ImageState.GetFitToScreenImageSize(imageSize),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = true
            };

            return new RenderSetting(true)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = processingRender
            };
        }

        public RenderSetting CreateRenderSettingForFitToScreenWithoutCrop(IImageStorage imageStorage)
        {
            var imageSize = imageStorage.ImageInfo.ImageSize;

            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(Point.Empty, imageSize),
                ProcessingSize = imageStorage.ImageState.GetFitToScreenImageSize(imageSize),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = false,
                IsExportMode = false,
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
