/*
 * Queued clone-and-stamp step that sets the point the brush clones from.
 */
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class SetClonePointOperation : ProcessingOperation
    {
        private readonly Point _point;

        public SetClonePointOperation(Point point)
        {
            _point = point;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetClonePoint(_point);
        }
    }
}
