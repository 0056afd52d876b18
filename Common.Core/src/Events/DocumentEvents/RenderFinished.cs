using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The engine finished rendering the current document.
    /// </summary>
    public class RenderFinished : PubSubEvent
    {
    }
}
