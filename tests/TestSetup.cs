using System.Threading;
using Common.Infrastructure.Logics;
using Xunit;

// The program's managers are process-wide singletons over one event aggregator.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program makes the aggregator on its UI thread; the tests make it on a thread with no
    /// synchronization context, so UIThread subscribers run as the event is published.
    /// </summary>
    public static class TestSetup
    {
        static TestSetup()
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            _ = EventContainer.EventInstance.EventAggregator;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static Prism.Events.IEventAggregator Events => EventContainer.EventInstance.EventAggregator;
    }
}
