using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A user preset was saved.
    /// </summary>
    public class PresetAdded : PubSubEvent<PresetAddedParamters>
    {
    }
}
