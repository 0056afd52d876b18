using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The document's current layer changed; carries the new one.
    /// </summary>
    public class CurrentLayerChanged : PubSubEvent<ILayer>
    {
    }
}
