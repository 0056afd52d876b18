/*
 * Prism pub-sub message requesting that an image be added, with a string payload.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageAddRequestEvent : PubSubEvent<string>
    {
    }
}
