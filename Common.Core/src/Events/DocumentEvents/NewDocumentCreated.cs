using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A document was made or opened; carries it.
    /// </summary>
    public class NewDocumentCreated : PubSubEvent<IImageDocument>
    {
    }
}
