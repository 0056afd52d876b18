/*
 * Prism pub-sub message with a bool payload for histogram visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class HistogramVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
