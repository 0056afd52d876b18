using Prism.Events;

namespace Common.Infrastructure.Events.CropEvents
{
    /// <summary>
    /// Applies (true) or cancels (false) the crop being edited.
    /// </summary>
    public class CropExecuteEvent : PubSubEvent<bool>
    {
    }
}
