using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// The engine started rendering the current document.
    /// </summary>
    public class RenderStarted : PubSubEvent
    {
    }
}
