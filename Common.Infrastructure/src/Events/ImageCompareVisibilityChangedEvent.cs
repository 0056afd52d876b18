/*
 * Prism pub-sub message whose bool payload reports the comparison view's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageCompareVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
