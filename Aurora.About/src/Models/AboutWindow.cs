/*
 * Chooses the About layout from the running edition and shows it modally; the call blocks until
 * the user closes the dialog.
 */
using Aurora.About.Views;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using System.Windows;

namespace Aurora.About.Models
{
    public static class AboutWindow
    {
        public static void ShowDialog()
        {
            Window window = null;
            #region EXPRESS
            var id = ApplicationHelper.Instance.ApplicationID;
            var version = ApplicationHelper.Instance.ApplicationVersion;
            // Any edition other than the full Aurora one gets the express layout.
            if (version != ApplicationVersionEnum.Aurora)
            {
                window = new AuroraExpressAboutWindow();
            }
            else
            {
                window = new AuroraAboutWindow();
            }
            #endregion

            if (window != null)
                window.ShowDialog();
        }
    }
}
