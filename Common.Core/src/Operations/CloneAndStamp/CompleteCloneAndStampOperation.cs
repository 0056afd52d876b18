/*
 * Queued clone-and-stamp step that takes the full clone-and-stamp result from the processing and
 * passes it to the caller's callback on the processing thread.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    public class CompleteCloneAndStampOperation : ProcessingOperation
    {
        private readonly Action<MiplImage> _completed;

        public CompleteCloneAndStampOperation(Action<MiplImage> completed)
        {
            _completed = completed;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var result = operationManager.GetCloneAndStampFullResult();
            _completed?.Invoke(result);
        }
    }
}
