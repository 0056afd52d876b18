/*
 * Entry point of the update check: asks the update server for the newest version and its
 * description off the UI thread, then shows the update window with the answer.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Update.Helpers;
using Common.Update.Views;

namespace Common.Update
{
    public static class UpdateDialog
    {
        /// <summary>
        /// With onlyIfNewer set the window appears only when the server has a newer version; the
        /// Help menu passes false and always gets an answer.
        /// </summary>
        public static async void Show(bool onlyIfNewer)
        {
            var requestHelper = new HttpRequestHelper();
            var versionHelper = new VersionHelper();
            var actualVersion = await Task.Run(() => requestHelper.GetActualVersion());
            var description = await Task.Run(() => requestHelper.GetUpdateDescription());

            // An unreachable server gives no version, which is neither newer nor current.
            var isNewer = VersionHelper.GetVersion(actualVersion) != null && versionHelper.IsVersionActual(actualVersion);
            if (onlyIfNewer && !isNewer)
            {
                return;
            }

            var window = new UpdateWindow(requestHelper, versionHelper, actualVersion, isNewer, description)
            {
                Owner = Application.Current.MainWindow
            };
            window.ShowDialog();
        }
    }
}
