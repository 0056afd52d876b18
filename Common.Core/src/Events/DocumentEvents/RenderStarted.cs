using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The engine started rendering the current document.
    /// </summary>
    public class RenderStarted : PubSubEvent
    {
    }
}
