/*
 * Prism pub-sub message with a bool payload for the right panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class RightPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
