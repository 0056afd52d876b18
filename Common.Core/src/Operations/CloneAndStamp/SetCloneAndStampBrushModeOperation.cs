/*
 * Queued clone-and-stamp step that sets the brush mode of the clone-and-stamp controller.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    public class SetCloneAndStampBrushModeOperation : ProcessingOperation
    {
        private readonly BrushModeEnum _brushMode;

        public SetCloneAndStampBrushModeOperation(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetCloneAndStampBrushMode(_brushMode);
        }
    }
}
