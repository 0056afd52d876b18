/*
 * Queued clone-and-stamp step that sets the point the brush stamps to.
 */
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class SetStampPointOperation : ProcessingOperation
    {
        private readonly Point _point;

        public SetStampPointOperation(Point point)
        {
            _point = point;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetStampPoint(_point);
        }
    }
}
