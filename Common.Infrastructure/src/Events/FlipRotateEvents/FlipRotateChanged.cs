using Common.Infrastructure.Models.FlipRotate;
using Prism.Events;

namespace Common.Infrastructure.Events.FlipRotateEvents
{
    /// <summary>
    /// The image's orientation changed; carries the new orientation.
    /// </summary>
    public class FlipRotateChanged : PubSubEvent<FlipRotateInfo>
    {
    }
}
