/*
 * Builds render settings for brush and mask painting. The zoom variant covers the visible part of
 * the image at the zoom size; after a stroke it asks for only the area the brush changed, otherwise
 * for the whole visible part. It cannot be aborted, so no painted area is lost. The fit-to-screen
 * variant covers the whole image at the fit-to-screen size with its histograms and may be aborted.
 * Both apply crop at full quality with the cache on.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class BrushSettingsHelper
    {
        public RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isRenderOnlyUpdatedRect)
        {
            var visibleImageRect = imageState.GetVisibleImageRect();

            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = visibleImageRect,
                ProcessingSize = imageState.GetZoomImageSize(visibleImageRect.Size),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = true
            };

            // The processing maps the brush's changed area only when the render kind is exactly
            // RenderOnlyUpdatedRect, so no other flag is combined with it.
            return new RenderSetting(false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = isRenderOnlyUpdatedRect ? ProcessingRenderEnum.RenderOnlyUpdatedRect : ProcessingRenderEnum.Zoom
            };
        }

        public RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState)
        {
            var imageSize = imageState.GetImageSize();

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
                ProcessingRender = ProcessingRenderEnum.RenderHistogram
            };
        }
    }
}
