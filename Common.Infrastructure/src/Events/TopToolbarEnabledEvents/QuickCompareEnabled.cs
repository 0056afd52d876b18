using Prism.Events;

namespace Common.Infrastructure.Events.TopToolbarEnabledEvents
{
    /// <summary>
    /// Enables or disables the toolbar's quick compare button.
    /// </summary>
    public class QuickCompareEnabled : PubSubEvent<bool>
    {
    }
}
