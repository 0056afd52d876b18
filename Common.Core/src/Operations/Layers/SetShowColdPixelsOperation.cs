/*
 * Queued step that turns the display of cold (clipped dark) pixels on or off.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetShowColdPixelsOperation : ProcessingOperation
    {
        private readonly bool _show;

        public SetShowColdPixelsOperation(bool show)
        {
            _show = show;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetShowColdPixels(_show);
        }
    }
}
