/*
 * Opens the user presets folder in the shell if it exists. The folder is Data\Looks\Users under
 * the settings folder when IsAurora is true, otherwise Data\Presets\Users; if the folder is
 * missing, nothing happens.
 */
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;
using System.Diagnostics;
using System.IO;

namespace Common.Infrastructure.Models.File
{
    internal class OpenPresetsFolderModel : CommandMediator
    {
        public override void Execute()
        {
            string rootFolderName = ApplicationHelper.Instance.IsAurora ? "Looks" : "Presets";

            string path = Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "Data", rootFolderName, "Users");
            if (System.IO.Directory.Exists(path))
            {
                Process.Start(path);
            }
        }
    }
}
