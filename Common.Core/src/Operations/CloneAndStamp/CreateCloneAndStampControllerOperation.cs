/*
 * Queued clone-and-stamp step that binds the clone-and-stamp controller to one layer, then runs
 * the caller's callback so a waiting caller knows the controller exists.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    public class CreateCloneAndStampControllerOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly Action _controllerCreated;

        public CreateCloneAndStampControllerOperation(uint idLayer, Action controllerCreated)
        {
            _idLayer = idLayer;
            _controllerCreated = controllerCreated;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.CreateMiplCloneAndStampController(_idLayer);
            _controllerCreated?.Invoke();
        }
    }
}
