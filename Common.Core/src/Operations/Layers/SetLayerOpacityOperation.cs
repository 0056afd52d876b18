/*
 * Queued layer step that sets the opacity of a layer or filter.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetLayerOpacityOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly double _opacity;

        public SetLayerOpacityOperation(uint idLayer, double opacity)
        {
            _idLayer = idLayer;
            _opacity = opacity;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetLayerOpacity(_idLayer, (float)_opacity);
        }
    }
}
