using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Holds information about keydown space preview event
    /// </summary>
    public class PreviewSpaceKeyDownEvent : PubSubEvent { }
}
