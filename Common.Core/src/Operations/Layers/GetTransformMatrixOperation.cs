/*
 * Queued step that reads the transform matrix of one layer (with matrixForDoc, the matrix for the
 * copy made to save the document) and passes it (null when there is none) to the caller's callback
 * on the processing thread.
 */
using System;
using System.Windows.Media;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class GetTransformMatrixOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly bool _matrixForDoc;
        private readonly Action<Matrix?> _received;

        public GetTransformMatrixOperation(uint idLayer, bool matrixForDoc, Action<Matrix?> received)
        {
            _idLayer = idLayer;
            _matrixForDoc = matrixForDoc;
            _received = received;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var matrix = operationManager.GetTransformMatrix(_idLayer, _matrixForDoc);
            _received?.Invoke(matrix);
        }
    }
}
