/*
 * Prism pub-sub message whose bool payload reports whether rotation is allowed.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class RotateAbilityChangeEvent : PubSubEvent<bool>
    {
    }
}
