/*
 * Queued clone-and-stamp step that adds one point to the stroke in progress.
 */
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class StrokeCloneAndStampOperation : ProcessingOperation
    {
        private readonly Point _point;

        public StrokeCloneAndStampOperation(Point point)
        {
            _point = point;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.StrokeCloneAndStamp(_point);
        }
    }
}
