using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// The user picked another history step.
    /// </summary>
    public class UserChangedStep : PubSubEvent
    {
    }
}
