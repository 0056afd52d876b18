using Prism.Events;

namespace Common.Infrastructure.Events.ExportEvents
{
    /// <summary>
    /// An export has written its file.
    /// </summary>
    public class ExportFinished : PubSubEvent
    {
    }
}
