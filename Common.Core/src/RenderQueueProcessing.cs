/*
 * Runs operations against one processing manager: producers call Enqueue, and RunQueue consumes
 * the queued work in batches on its own loop. Enqueue appends under QueueLock and raises
 * OperationEnqueued. An incoming render also aborts the render in progress when the manager allows
 * it. Each pass takes every queued operation at once, keeps only the newest render per
 * RenderSetting, and runs the batch outside the lock. QueueStopped fires once cleanup has drained
 * the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Logics;

namespace Common.Core
{
    public class RenderQueueProcessing : QueueProcessing<IProcessingExtended>
    {
        internal event Action QueueStopped;

        public RenderQueueProcessing(IProcessingExtended processingManager) : base(processingManager)
        {}

        /// <summary>
        /// Should be non blocking for UI Thread
        /// </summary>
        public override void Enqueue(Operation<IProcessingExtended> operation)
        {
            // Once CleanProcessing is set, new work is dropped without notice.
            if (CleanProcessing)
                return;
            lock (QueueLock)
            {
                if (ProcessingManager.GetCanAbortRendering())
                {
                    // No need to delete anything from Queue, because it will be anyway deleted at the nearest processing RunQueue
                    // We have faster response
                    if (operation is RenderOperation)
                        ProcessingManager.AbortProcessing();
                }
                Operations.Add(operation);
            }
            // Set after the lock is released; the worker reads Operations under the lock, so it
            // cannot miss the item added here.
            OperationEnqueued.Set();
        }

        public override void Enqueue(IEnumerable<Operation<IProcessingExtended>> operations)
        {
            if (CleanProcessing)
                return;
            lock (QueueLock)
            {
                var canAbortRendering = ProcessingManager.GetCanAbortRendering();
                foreach (var operation in operations)
                {
                    if (canAbortRendering && operation is RenderOperation)
                    {
                        ProcessingManager.AbortProcessing();
                        // One abort per batch is enough, since later renders in the same batch
                        // only queue behind the first.
                        canAbortRendering = false;
                    }
                    Operations.Add(operation);
                }
            }
            OperationEnqueued.Set();
        }

        protected override void RunQueue()
        {
            do
            {
                OperationEnqueued.Wait();
                // Reset comes before the pass, so an Enqueue during execution sets the signal
                // again and forces another pass. Items enqueued between Wait and Reset are still
                // taken by this pass.
                OperationEnqueued.Reset();

                ExecuteOperations();
            } while (!CleanProcessing || HasPendingOperations());

            // Reached only after CleanProcessing is set and the queue is found empty.
            QueueStopped?.Invoke();
        }

        private bool HasPendingOperations()
        {
            lock (QueueLock)
            {
                return Operations.Any();
            }
        }

        protected override void ExecuteOperations()
        {
            var operations = new List<Operation<IProcessingExtended>>();
            var renderOperations = new Dictionary<RenderSetting, RenderOperation>();
            lock (QueueLock)
            {
                foreach (var operation in Operations)
                {
                    // During cleanup, renders are not merged, so every queued operation runs.
                    if (operation is RenderOperation render && !CleanProcessing)
                    {
                        // We don't want to execute render operations with the same RenderSetting.
                        // That's why we must save to the list only the latest operation (medium performance gain)
                        var key = render.RenderSetting;
                        if (!renderOperations.ContainsKey(key))
                        {
                            renderOperations.Add(key, render);
                        }
                        else
                        {
                            // Example: the queue [R1(a), X, R2(a)] becomes [X, R2(a)]. The later
                            // render replaces the earlier one but runs at its own position.
                            var pastOperation = renderOperations[key];
                            operations.Remove(pastOperation);
                            renderOperations[key] = render;
                        }
                    }
                    operations.Add(operation);
                }
                Operations.Clear();
            }
            // Runs outside the lock, so Enqueue never waits for an operation to finish.
            ExecuteEach(operations);
        }
    }
}
