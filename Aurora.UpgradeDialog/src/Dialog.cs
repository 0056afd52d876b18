/*
 * Entry point of the upgrade dialog: tells the user why the chosen photos cannot be opened as they
 * are. Warn comes from what this edition refuses, so the window offers the upgrade; any other
 * warning (WarnSetSingleMode: photos that can only be opened one at a time) is only shown.
 * ShowRawIfNecessary is the same notice for a RAW file on an edition without RAW support.
 */
using System.IO;
using System.Windows;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Aurora.UpgradeDialog.Views;
using HDRPathesErrorEnum = MiplWrapper.HDRPathesErrorEnum;

namespace Aurora.UpgradeDialog
{
    public static class Dialog
    {
        /// <summary>
        /// Modal over the main window; choosing the upgrade opens the upgrade page.
        /// </summary>
        public static void Show(HDRPathesErrorEnum error, string message)
        {
            var window = new UpgradeWindow(message, error == HDRPathesErrorEnum.Warn)
            {
                Owner = Application.Current.MainWindow
            };
            if (window.ShowDialog() == true)
            {
                UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlUpgrade);
            }
        }

        /// <summary>
        /// True when the file is a RAW file this edition cannot open: the notice has been shown
        /// and the caller stops; false for any other file, which the caller goes on to open.
        /// </summary>
        public static bool ShowRawIfNecessary(string fileName)
        {
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages)
                || !ImageFileTypes.IsRawExtension(Path.GetExtension(fileName)?.ToLower()))
            {
                return false;
            }

            Show(HDRPathesErrorEnum.Warn, "The photo you are trying to open is a RAW file, which this edition cannot open.".Translate());
            return true;
        }
    }
}
