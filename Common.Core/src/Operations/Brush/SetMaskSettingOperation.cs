/*
 * Queued brush step that hands the mask settings (density, feather) to the brush controller.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Brush
{
    public class SetMaskSettingOperation : ProcessingOperation
    {
        private readonly MaskSettingWrapper _maskSetting;

        public SetMaskSettingOperation(MaskSettingWrapper maskSetting)
        {
            _maskSetting = maskSetting;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetMaskSetting(_maskSetting);
        }
    }
}
