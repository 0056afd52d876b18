using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// The current history step changed; carries its file name.
    /// </summary>
    public class CurrentStepChanged : PubSubEvent<string>
    {
    }
}
