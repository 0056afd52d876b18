using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    /// <summary>
    /// Event for reset navigation and histories after closing application or switching Differ/Gamut/Repair view
    /// </summary>
    public class ResetNavigationEvent : PubSubEvent { }
}
