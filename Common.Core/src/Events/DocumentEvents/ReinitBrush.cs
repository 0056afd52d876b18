using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The brush must be set up again for the filter with this id.
    /// </summary>
    public class ReinitBrush : PubSubEvent<uint>
    {
    }
}
