using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// The engine finished rendering the current document.
    /// </summary>
    public class RenderFinished : PubSubEvent
    {
    }
}
