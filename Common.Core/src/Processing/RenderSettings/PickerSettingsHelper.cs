/*
 * Builds render settings for colour picking: the given rectangle rendered at the given size. Crop
 * is applied at full quality, with no cache, no abort and the NoOperations render kind.
 */
using System.Drawing;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    class PickerSettingsHelper
    {
        public RenderSetting CreateRenderSettingForPicker(Rectangle rect, Size size)
        {
            var imageProcessorSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = rect,
                ProcessingSize = size,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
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
