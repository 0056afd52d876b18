/*
 * The export command: asks for the export dialog, which exports the current document, in the
 * views where the base class allows export.
 */
using Common.Core.Models.Files;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Logics;

namespace Aurora.Core.Models.Files
{
    public class AuroraFileExportModel : FileExportModel
    {
        public override void Execute()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<OpenExportDialog>().Publish();
        }
    }
}
