/*
 * Queued render request. It takes its ID from the shared generator when it is made, so the caller
 * gets the ID at once and finds it again in the render result; Execute renders the processing with
 * the RenderSetting, by which the queue also merges renders of the same kind.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;

namespace Common.Core.Operations
{
    public class RenderOperation : ProcessingOperation
    {
        private readonly ulong _id;

        public RenderSetting RenderSetting { get; }

        public RenderOperation(IOpreationIdGenerator idGenerator, RenderSetting renderSetting)
        {
            _id = idGenerator.GetId();
            RenderSetting = renderSetting;
        }

        public ulong GetID()
        {
            return _id;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.Render(_id, RenderSetting);
        }
    }
}
