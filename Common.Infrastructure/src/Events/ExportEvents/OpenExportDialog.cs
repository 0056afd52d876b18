using Prism.Events;

namespace Common.Infrastructure.Events.ExportEvents
{
    /// <summary>
    /// Asks for the export dialog of the current document.
    /// </summary>
    public class OpenExportDialog : PubSubEvent
    {
    }
}
