using System.Collections.Generic;
using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// The list of history steps changed; carries it.
    /// </summary>
    public class StepsChanged : PubSubEvent<IEnumerable<IHistoryStepInfo>>
    {
    }
}
