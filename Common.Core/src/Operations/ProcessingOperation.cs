/*
 * Base of every step queued on a processing: Execute runs on the processing's queue thread and
 * does its one step on the IProcessingExtended passed in. One instance may be queued on several
 * processings, so an operation keeps its arguments and does not change its own state in Execute.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public abstract class ProcessingOperation : Operation<IProcessingExtended>
    {
    }
}
