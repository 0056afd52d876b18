using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Common.Infrastructure.Logics;
using Xunit;

// The program's managers are process-wide singletons over one event aggregator.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program makes the aggregator on its UI thread; the tests make it on a thread with no
    /// synchronization context, so UIThread subscribers run as the event is published. It is made
    /// when the test assembly loads, before any test touches it.
    /// </summary>
    public static class TestSetup
    {
        [ModuleInitializer]
        internal static void Init()
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            _ = EventContainer.EventInstance.EventAggregator;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static Prism.Events.IEventAggregator Events => EventContainer.EventInstance.EventAggregator;
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// net48 lacks the attribute; the compiler needs only its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
