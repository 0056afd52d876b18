/*
 * Builds render settings for the clone-and-stamp view: the visible part of the image at the zoom
 * size, with crop applied at full quality and the cache on. The caller gives the render kind, or
 * null for a plain render of the whole visible part. The request cannot be aborted, so no stroke's
 * update is lost.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class CloneAndStampSettingsHelper
    {
        public RenderSetting CreateRenderSetting(IImageState imageState, ProcessingRenderEnum? processingRender)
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

            return new RenderSetting(false)
            {
                ImageProcessorSettings = imageProcessorSettings,
                ImageResultSize = Size.Empty,
                ProcessingRender = processingRender ?? ProcessingRenderEnum.NoOperations
            };
        }
    }
}
