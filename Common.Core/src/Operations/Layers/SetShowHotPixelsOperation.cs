/*
 * Queued step that turns the display of hot (clipped bright) pixels on or off.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetShowHotPixelsOperation : ProcessingOperation
    {
        private readonly bool _show;

        public SetShowHotPixelsOperation(bool show)
        {
            _show = show;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetShowHotPixels(_show);
        }
    }
}
