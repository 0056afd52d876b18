/*
 * Prism pub-sub message with a bool payload for the image-attributes panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class ImageAttributesPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
