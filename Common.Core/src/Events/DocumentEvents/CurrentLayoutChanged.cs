using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The layer or filter being edited changed; carries it.
    /// </summary>
    public class CurrentLayoutChanged : PubSubEvent<ILayout>
    {
    }
}
