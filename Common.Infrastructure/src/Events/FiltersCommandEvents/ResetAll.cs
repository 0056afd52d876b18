using Prism.Events;

namespace Common.Infrastructure.Events.FiltersCommandEvents
{
    /// <summary>
    /// Resets every filter of the current layer.
    /// </summary>
    public class ResetAll : PubSubEvent
    {
    }
}
