/*
 * Queued step that replaces the processing's image processor with a copy taken from another
 * processing.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations
{
    public class SetMiplProcessorOperation : ProcessingOperation
    {
        private readonly MiplImageProcessor _processor;

        public SetMiplProcessorOperation(MiplImageProcessor processor)
        {
            _processor = processor;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetMiplProcessor(_processor);
        }
    }
}
