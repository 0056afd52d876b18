using Common.Core.DataModels.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The dodge-and-burn filter of the current layer changed.
    /// </summary>
    public class DodgeBurnLayerFilterChanged : PubSubEvent<DodgeBurnLayerFilterChangedParameters>
    {
    }
}
