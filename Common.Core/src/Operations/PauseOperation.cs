/*
 * Queued marker that changes nothing itself. When the queue reaches it, it runs the caller's
 * action with the processing on the queue thread, so the caller can act on the processing as it
 * stands after everything queued before, and release whatever waits for that point. Made without
 * an action, it only holds a place in the queue.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public class PauseOperation : ProcessingOperation
    {
        private readonly Action<IProcessingExtended> _reached;

        public PauseOperation()
        {
        }

        public PauseOperation(Action<IProcessingExtended> reached)
        {
            _reached = reached;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            _reached?.Invoke(operationManager);
        }
    }
}
