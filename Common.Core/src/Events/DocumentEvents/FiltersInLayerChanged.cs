using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Filters were added to or removed from the layer.
    /// </summary>
    public class FiltersInLayerChanged : PubSubEvent<ILayer>
    {
    }
}
