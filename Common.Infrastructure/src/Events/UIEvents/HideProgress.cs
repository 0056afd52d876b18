using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Asks the main window to hide its progress overlay.
    /// </summary>
    public class HideProgress : PubSubEvent
    {
    }
}
