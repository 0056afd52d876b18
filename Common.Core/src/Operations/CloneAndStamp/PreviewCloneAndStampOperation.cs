/*
 * Queued clone-and-stamp step that shows the result at a point without stroking.
 */
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class PreviewCloneAndStampOperation : ProcessingOperation
    {
        private readonly Point _point;

        public PreviewCloneAndStampOperation(Point point)
        {
            _point = point;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.PreviewCloneAndStamp(_point);
        }
    }
}
