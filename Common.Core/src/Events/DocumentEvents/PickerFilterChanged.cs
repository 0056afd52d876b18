using Common.Core.Interfaces.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The filter whose colour the picker sets changed.
    /// </summary>
    public class PickerFilterChanged : PubSubEvent<IFilterDTO>
    {
    }
}
