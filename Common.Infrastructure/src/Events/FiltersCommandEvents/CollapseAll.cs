using Prism.Events;

namespace Common.Infrastructure.Events.FiltersCommandEvents
{
    /// <summary>
    /// Collapses every filter panel.
    /// </summary>
    public class CollapseAll : PubSubEvent
    {
    }
}
