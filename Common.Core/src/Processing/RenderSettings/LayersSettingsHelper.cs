/*
 * Builds render settings for layer operations on the three display views. Fit-to-screen covers
 * the whole image at the fit-to-screen size with the render kind the caller gives; when the zoom
 * view cannot be rendered, the result and its original are also copied into the zoom images. Zoom
 * covers the visible part of the image at the zoom size and renders its original too, so the zoom
 * view gets both images of a newly shown area. Low covers the same visible part at the smaller low
 * size in preview quality, and carries the lens-correction preview flag that the last previewed
 * parameter set. All variants apply crop, use the cache and may be aborted by a newer render.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class LayersSettingsHelper
    {
        private const string LensCorrectionEffectName = "MIPLLensCorrectionEffect";

        private bool _isLensCorrectionPreview;

        /// <summary>
        /// A parameter of the lens-correction effect is previewed as a lens-correction preview,
        /// except the chromatic-aberration amounts, which the caller previews on the zoom view at
        /// full quality.
        /// </summary>
        public void SetIsLensCorrectionPreviewFlag(string effectName, string paramName)
        {
            _isLensCorrectionPreview = effectName == LensCorrectionEffectName
                                       && paramName != "ChromaticAberrationR"
                                       && paramName != "ChromaticAberrationB";
        }

        public RenderSetting CreateRenderSettingForFitToScreen(IImageState imageState, ProcessingRenderEnum processingRender, Size imageSize)
        {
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

            // The zoom images are taken from this result, so its original is rendered too.
            if (!IsCanProcessingZoom(imageState))
            {
                processingRender |= ProcessingRenderEnum.ZoomImages | ProcessingRenderEnum.RenderOriginal;
            }

            return new RenderSetting(true)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = processingRender
            };
        }

        public RenderSetting CreateRenderSettingForZoom(IImageState imageState)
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

            return new RenderSetting(true)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = ProcessingRenderEnum.Zoom | ProcessingRenderEnum.RenderOriginal
            };
        }

        public RenderSetting CreateRenderSettingForLow(IImageState imageState)
        {
            var visibleImageRect = imageState.GetVisibleImageRect();

            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = visibleImageRect,
                ProcessingSize = imageState.GetLowImageSize(visibleImageRect.Size),
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = _isLensCorrectionPreview,
                IsPreviewQuality = true,
                IsUseCache = true
            };

            return new RenderSetting(true)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = ProcessingRenderEnum.NoOperations
            };
        }

        /// <summary>
        /// The zoom view can be rendered once the image state shows a non-empty part of the image
        /// at a non-empty zoom size, that is, once the view has been measured.
        /// </summary>
        public bool IsCanProcessingZoom(IImageState imageState)
        {
            var visibleImageRect = imageState.GetVisibleImageRect();
            if (visibleImageRect.Width <= 0 || visibleImageRect.Height <= 0)
            {
                return false;
            }

            var zoomImageSize = imageState.GetZoomImageSize(visibleImageRect.Size);
            return zoomImageSize.Width > 0 && zoomImageSize.Height > 0;
        }
    }
}
