/*
 * Queued layer step that removes one layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// Unlike the step that removes every layer above one, this takes out just the layer whose ID
    /// was fixed at construction, when Execute runs.
    /// </summary>
    public class RemoveLayerOperation : ProcessingOperation
    {
        private readonly uint _idLayer;

        public RemoveLayerOperation(uint idLayer)
        {
            _idLayer = idLayer;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.RemoveLayer(_idLayer);
        }
    }
}
