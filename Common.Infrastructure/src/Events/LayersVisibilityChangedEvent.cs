/*
 * Prism pub-sub message with a bool payload for layers visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class LayersVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
