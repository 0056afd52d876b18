/*
 * Builds render settings for the clone-and-stamp view: the mask's zoom settings (the visible part
 * of the image at the zoom size, not abortable, so no stroke's update is lost) with the render
 * kind the caller gives, or null for a plain render of the whole visible part.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing.RenderSettings
{
    class CloneAndStampSettingsHelper
    {
        private readonly MaskSettingsHelper _maskSettingsHelper = new MaskSettingsHelper();

        public RenderSetting CreateRenderSetting(IImageState imageState, ProcessingRenderEnum? processingRender)
        {
            var renderSetting = _maskSettingsHelper.CreateRenderSettingForZoom(imageState);
            renderSetting.ProcessingRender = processingRender ?? ProcessingRenderEnum.NoOperations;
            return renderSetting;
        }
    }
}
