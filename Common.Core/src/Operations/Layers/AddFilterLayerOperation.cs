/*
 * Queued layer step that adds a filter layer with the given ID under a parent layer, as its first
 * child or after the existing children.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class AddFilterLayerOperation : ProcessingOperation
    {
        private readonly uint _idParentLayer;
        private readonly uint _idLayer;
        private readonly bool _isFirstChild;

        public AddFilterLayerOperation(uint idParentLayer, uint idLayer, bool isFirstChild)
        {
            _idParentLayer = idParentLayer;
            _idLayer = idLayer;
            _isFirstChild = isFirstChild;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            if (_isFirstChild)
            {
                operationManager.AddFilterLayerFirstChild(_idParentLayer, _idLayer);
            }
            else
            {
                operationManager.AddFilterLayer(_idParentLayer, _idLayer);
            }
        }
    }
}
