/*
 * The file relays, with export and print over the current document; the load dialog's view model
 * gives open, save and close their handlers.
 */
using Aurora.Core.Models.Files;
using Common.Infrastructure.Mediators.Abstract;

namespace Aurora.Core.Logics.Mediators
{
    public class AuroraFilesCommandManager : FilesCommandManager
    {
        public AuroraFilesCommandManager()
        {
            Export = new AuroraFileExportModel();
            Print = new AuroraFilePrintModel();
        }
    }
}
