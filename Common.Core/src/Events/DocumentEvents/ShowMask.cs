using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Shows or hides the current mask over the image.
    /// </summary>
    public class ShowMask : PubSubEvent<bool>
    {
    }
}
