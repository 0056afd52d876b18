/*
 * Queued brush step that adds one point to the stroke in progress.
 */
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class StrokeOperation : ProcessingOperation
    {
        private readonly Point _point;

        public StrokeOperation(Point point)
        {
            _point = point;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.Stroke(_point);
        }
    }
}
