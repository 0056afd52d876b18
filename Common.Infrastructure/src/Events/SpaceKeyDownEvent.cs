using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Holds information about keydown space event
    /// </summary>
    public class SpaceKeyDownEvent : PubSubEvent { }
}
