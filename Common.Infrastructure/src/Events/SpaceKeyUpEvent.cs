using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Holds information about keyup space event
    /// </summary>
    public class SpaceKeyUpEvent : PubSubEvent { }
}
