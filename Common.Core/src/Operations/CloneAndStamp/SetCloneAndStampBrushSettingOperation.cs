/*
 * Queued clone-and-stamp step that hands the brush settings to the clone-and-stamp controller.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    /// <summary>
    /// Stores the settings at construction and hands them to the controller only when Execute runs,
    /// so they take effect when the processing reaches this step, not when it is created.
    /// </summary>
    public class SetCloneAndStampBrushSettingOperation : ProcessingOperation
    {
        private readonly BrushSettingWrapper _brushSetting;

        public SetCloneAndStampBrushSettingOperation(BrushSettingWrapper brushSetting)
        {
            _brushSetting = brushSetting;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetCloneAndStampBrushSetting(_brushSetting);
        }
    }
}
