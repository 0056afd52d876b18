using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// The current history step is about to change.
    /// </summary>
    public class CurrentStepChanging : PubSubEvent
    {
    }
}
