/*
 * Prism pub-sub message that names the right-panel target as a NavigationToViewRightPanelEnum
 * value.
 */
using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    public class NavigationToModuleRightPanelEvent : PubSubEvent<NavigationToViewRightPanelEnum>
    {
    }
}
