/*
 * Builds mask render settings for the two display views from the current image state. Both
 * variants apply crop at full quality with the cache on.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class MaskSettingsHelper
    {
        public RenderSetting CreateRenderSettingForFitToScreen(IImageState imageState)
        {
            var imageSize = imageState.GetImageSize();

            // Covers the whole image, scaled to the fit-to-screen size that the image state
            // computes. The request is abortable and uses the Mask render kind.
            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(Point.Empty, imageSize),
                ProcessingSize = imageState.GetFitToScreenImageSize(imageSize),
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
                ProcessingRender = ProcessingRenderEnum.Mask
            };
        }

        public RenderSetting CreateRenderSettingForZoom(IImageState imageState)
        {
            var visibleImageRect = imageState.GetVisibleImageRect();
            var visibleImageSize = visibleImageRect.Size;

            // Covers only the visible part of the image, at the zoom size the image state computes
            // from that part's size. Unlike the fit-to-screen variant, it cannot be aborted and
            // uses the Zoom render kind.
            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = visibleImageRect,
                ProcessingSize = imageState.GetZoomImageSize(visibleImageSize),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = true
            };

            return new RenderSetting(false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = ProcessingRenderEnum.Zoom
            };
        }
    }
}
