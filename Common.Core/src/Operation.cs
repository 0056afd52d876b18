/*
 * Base for queued work: Execute receives the manager object that the queue passes in.
 */
namespace Common.Core 
{
    public abstract class Operation<T>
    {
        public abstract void Execute(T operationManager);
    }
}
