/*
 * Builds render settings for brush and mask painting, as the mask's own settings for the same
 * views with another render kind. The zoom variant asks, after a stroke, for only the area the
 * brush changed, otherwise for the whole visible part; it cannot be aborted, so no painted area is
 * lost. The fit-to-screen variant renders the whole image with its histograms and may be aborted.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing.RenderSettings
{
    class BrushSettingsHelper
    {
        private readonly MaskSettingsHelper _maskSettingsHelper = new MaskSettingsHelper();

        public RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isRenderOnlyUpdatedRect)
        {
            var renderSetting = _maskSettingsHelper.CreateRenderSettingForZoom(imageState);
            // The processing maps the brush's changed area only when the render kind is exactly
            // RenderOnlyUpdatedRect, so no other flag is combined with it.
            if (isRenderOnlyUpdatedRect)
            {
                renderSetting.ProcessingRender = ProcessingRenderEnum.RenderOnlyUpdatedRect;
            }
            return renderSetting;
        }

        public RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState)
        {
            var renderSetting = _maskSettingsHelper.CreateRenderSettingForFitToScreen(imageState);
            renderSetting.ProcessingRender = ProcessingRenderEnum.RenderHistogram;
            return renderSetting;
        }
    }
}
