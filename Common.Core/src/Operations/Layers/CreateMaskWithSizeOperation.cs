/*
 * Queued layer step that creates a mask for a layer or filter, filled with one value.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class CreateMaskWithSizeOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly float _value;

        public CreateMaskWithSizeOperation(uint idLayer, float value)
        {
            _idLayer = idLayer;
            _value = value;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.CreateMaskWithSize(_idLayer, _value);
        }
    }
}
