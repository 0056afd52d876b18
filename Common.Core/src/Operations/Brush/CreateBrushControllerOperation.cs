/*
 * Queued brush step that binds the processing's brush controller to one layer; the brush steps
 * queued after it act on that layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class CreateBrushControllerOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public CreateBrushControllerOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.CreateMiplBrushController(_idLayer);
        }
    }
}
