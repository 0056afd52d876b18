using Prism.Events;

namespace Common.Infrastructure.Events.TopToolbarEnabledEvents
{
    /// <summary>
    /// Enables or disables the toolbar's compare button.
    /// </summary>
    public class CompareEnabled : PubSubEvent<bool>
    {
    }
}
