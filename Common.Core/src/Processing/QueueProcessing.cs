/*
 * Runs queued operations against a shared target on one long-running background task. Enqueue adds
 * under a lock and signals an event. The worker waits on that event, takes the whole queue as a
 * snapshot, and executes the operations in order, passing the target in. StopProcessing ends the
 * loop at its next wake-up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Processing
{
    public class QueueProcessing<T>
    {
        #region Properties

        protected T ProcessingManager { get; }
        protected List<Operation<T>> Operations { get; private set; }
        protected ManualResetEventSlim OperationEnqueued { get; private set; }
        protected object QueueLock { get; private set; }
        protected bool CleanProcessing { get; private set; }

        #endregion

        public QueueProcessing(T processingManager)
        {
            ProcessingManager = processingManager;
            Init();
        }

        public void StopProcessing()
        {
            // The flag is set before the event, so the woken worker sees it and leaves. Operations
            // still queued at that point are not executed.
            CleanProcessing = true;
            OperationEnqueued.Set();
        }

        #region Public Enqueue Operations

        public virtual void Enqueue(Operation<T> operation)
        {
            lock (QueueLock)
            {
                Operations.Add(operation);
            }

            OperationEnqueued.Set();
        }

        public virtual void Enqueue(IEnumerable<Operation<T>> operations)
        {
            lock (QueueLock)
            {
                foreach (var operation in operations)
                {
                    Operations.Add(operation);
                }
            }

            OperationEnqueued.Set();
        }

        #endregion

        #region Private Init

        private void Init()
        {
            QueueLock = new object();
            CleanProcessing = false;
            Operations = new List<Operation<T>>();
            OperationEnqueued = new ManualResetEventSlim();
            // LongRunning asks for a dedicated thread for the loop's whole life instead of a pool
            // slot.
            Task.Factory.StartNew(() => { RunQueue(); }, TaskCreationOptions.LongRunning);
        }

        protected virtual void RunQueue()
        {
            while (true)
            {
                OperationEnqueued.Wait();
                if (CleanProcessing)
                {
                    break;
                }

                // Reset comes before the batch is taken, so an enqueue during execution sets the
                // event again and triggers another pass instead of being missed.
                OperationEnqueued.Reset();
                ExecuteOperations();
            }
        }

        #endregion

        #region Private Execute Operations

        protected virtual void ExecuteOperations()
        {
            List<Operation<T>> operations;
            lock (QueueLock)
            {
                // Copying and clearing under the lock, then executing outside it, lets callers
                // keep enqueuing while a batch runs.
                operations = Operations.ToList();
                Operations.Clear();
            }

            ExecuteEach(operations);
        }

        protected void ExecuteEach(List<Operation<T>> operations)
        {
            foreach (var operation in operations)
            {
                try
                {
                    operation.Execute(ProcessingManager);
                }
                catch (System.Exception)
                {
                    // A failing operation does not stop the rest of the batch or the worker loop.
                }
            }
        }

        #endregion
    }
}
