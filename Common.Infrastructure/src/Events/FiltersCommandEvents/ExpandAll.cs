using Prism.Events;

namespace Common.Infrastructure.Events.FiltersCommandEvents
{
    /// <summary>
    /// Expands every filter panel.
    /// </summary>
    public class ExpandAll : PubSubEvent
    {
    }
}
