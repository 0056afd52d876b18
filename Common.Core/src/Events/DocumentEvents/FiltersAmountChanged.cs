using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The amount of a layer's filters changed.
    /// </summary>
    public class FiltersAmountChanged : PubSubEvent<FiltersAmountChangedParameters>
    {
    }
}
