/*
 * Queued layer step that sets the blend mode of a layer or filter.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetBlendModeOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly BlendModeEnum _blendMode;

        public SetBlendModeOperation(uint idLayer, BlendModeEnum blendMode)
        {
            _idLayer = idLayer;
            _blendMode = blendMode;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetBlendMode(_idLayer, _blendMode);
        }
    }
}
