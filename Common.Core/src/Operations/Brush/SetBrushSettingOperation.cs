/*
 * Queued brush step that hands the brush settings to the brush controller.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Brush
{
    public class SetBrushSettingOperation : ProcessingOperation
    {
        private readonly BrushSettingWrapper _brushSetting;

        public SetBrushSettingOperation(BrushSettingWrapper brushSetting)
        {
            _brushSetting = brushSetting;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetBrushSetting(_brushSetting);
        }
    }
}
