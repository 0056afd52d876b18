/*
 * Payload-free Prism message that subscribers receive when the app is to close.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class CloseAppEvent : PubSubEvent
    {
    }
}
