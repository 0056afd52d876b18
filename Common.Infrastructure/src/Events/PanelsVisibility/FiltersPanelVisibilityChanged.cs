/*
 * Prism pub-sub message with a bool payload for the filters panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class FiltersPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
