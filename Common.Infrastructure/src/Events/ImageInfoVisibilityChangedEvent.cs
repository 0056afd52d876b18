/*
 * Prism pub-sub message with a bool payload for image-info visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageInfoVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
