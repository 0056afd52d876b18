/*
 * Opens the Data\Workspaces folder under the application settings folder in the shell; when that
 * folder does not exist, Execute returns without doing anything.
 */
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;
using System.Diagnostics;
using System.IO;

namespace Common.Infrastructure.Models.File
{
    internal class OpenWorkspacesFolderModel : CommandMediator
    {
        public override void Execute()
        {
            string path = Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "Data", "Workspaces");
            if (System.IO.Directory.Exists(path))
            {
                Process.Start(path);
            }
        }
    }
}
