using Common.Core.DataModels;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The document's image reached another load state.
    /// </summary>
    public class ImageLoadStateChanged : PubSubEvent<ImageLoadState>
    {
    }
}
