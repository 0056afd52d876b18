using Prism.Events;

namespace Common.Infrastructure.Events.FiltersCommandEvents
{
    /// <summary>
    /// Asks for a new user preset from the current filters.
    /// </summary>
    public class CreateNewPreset : PubSubEvent
    {
    }
}
