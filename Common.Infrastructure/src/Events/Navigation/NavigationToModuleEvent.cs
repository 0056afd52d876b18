/*
 * Prism pub-sub message that names the navigation target as a NavigationToViewEnum value.
 */
using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    public class NavigationToModuleEvent : PubSubEvent<NavigationToViewEnum>
    {
    }
}
