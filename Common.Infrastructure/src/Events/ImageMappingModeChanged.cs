/*
 * Prism pub-sub message passing the new ImageMappingModes value to every subscriber.
 */
using MiplWrapper;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageMappingModeChanged : PubSubEvent<ImageMappingModes>
    {
    }
}
