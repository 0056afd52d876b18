/*
 * Queued layer step that sets the mask of a layer or filter from its compressed bytes; null sets
 * no mask.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly List<byte> _compressedMask;

        public SetMaskOperation(uint idLayer, List<byte> compressedMask)
        {
            _idLayer = idLayer;
            _compressedMask = compressedMask;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetMask(_idLayer, _compressedMask);
        }
    }
}
