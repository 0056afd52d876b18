/*
 * Queued layer step that sets the mask of a layer or filter from a full, uncompressed mask image,
 * then runs the caller's callback so a waiting caller knows the mask is set.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetUncompressedMaskOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly MiplMaskImage _mask;
        private readonly Action _maskSet;

        public SetUncompressedMaskOperation(uint idLayer, MiplMaskImage mask, Action maskSet)
        {
            _idLayer = idLayer;
            _mask = mask;
            _maskSet = maskSet;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetMask(_idLayer, _mask);
            _maskSet?.Invoke();
        }
    }
}
