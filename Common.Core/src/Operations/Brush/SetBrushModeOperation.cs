/*
 * Queued brush step that sets the brush mode of the brush controller.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Brush
{
    public class SetBrushModeOperation : ProcessingOperation
    {
        private readonly BrushModeEnum _brushMode;

        public SetBrushModeOperation(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetBrushMode(_brushMode);
        }
    }
}
