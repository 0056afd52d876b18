using Prism.Events;

namespace Common.Infrastructure.Events.TopToolbarEnabledEvents
{
    /// <summary>
    /// Enables or disables the toolbar's zoom controls.
    /// </summary>
    public class ZoomEnabled : PubSubEvent<bool>
    {
    }
}
