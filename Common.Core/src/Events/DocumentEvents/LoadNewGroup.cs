using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Asks the presets list to import a preset group.
    /// </summary>
    public class LoadNewGroup : PubSubEvent
    {
    }
}
