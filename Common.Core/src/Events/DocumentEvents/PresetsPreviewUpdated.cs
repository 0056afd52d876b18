using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Every preset preview has been rendered again.
    /// </summary>
    public class PresetsPreviewUpdated : PubSubEvent
    {
    }
}
