using Common.Infrastructure.DataModels;
using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Asks the main window to show its progress overlay with the given text.
    /// </summary>
    public class ShowProgress : PubSubEvent<ProgressInfo>
    {
    }
}
