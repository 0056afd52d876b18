/*
 * Prism pub-sub message carrying a bool for the clipping display's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ClippingVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
