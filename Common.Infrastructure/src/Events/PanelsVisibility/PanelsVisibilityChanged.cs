/*
 * Prism pub-sub message with a bool payload for the visibility of the panels together.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class PanelsVisibilityChanged : PubSubEvent<bool>
    {
    }
}
