/*
 * Builds render settings for presets: the given rectangle at the given size, with crop applied and
 * the NoOperations render kind. It differs from the picker settings only in using preview quality,
 * the cache and an abortable request.
 */
using System.Drawing;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class PresetSettingsHelper
    {
        public RenderSetting CreateRenderSettingForPreset(Rectangle rect, Size size)
        {
            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = rect,
                ProcessingSize = size,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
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
    }
}
