using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Shows or hides the grid lines over the image.
    /// </summary>
    public class ShowGridLines : PubSubEvent<bool>
    {
    }
}
