/*
 * Prism pub-sub message with a bool payload for the left panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class LeftPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
