/*
 * Prism pub-sub message with a bool payload for quick-compare visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageQuickCompareVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
