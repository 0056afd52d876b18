using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The current document's image changed.
    /// </summary>
    public class DocumentContentChangedEvent : PubSubEvent
    {
    }
}
