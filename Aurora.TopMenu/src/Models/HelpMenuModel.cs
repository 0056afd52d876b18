/*
 * Each Help menu item is a single call. The update check shows the update dialog, three items open
 * addresses from the URL manager, and About shows the about window as a dialog. The class holds no
 * state.
 */
using Common.Infrastructure.Logics;
using Common.Update;
using Aurora.About.Models;

namespace Aurora.TopMenu.Models
{
    public class HelpMenuModel
    {
        public void CheckForUpdates()
        {
            UpdateDialog.Show(false);
        }

        public void OpenUserGuide()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuHelpUserGuide);
        }

        public void OpenVideoTutorials()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuHelpVideoTutorials);
        }

        public void OpenTelmeniaBlog()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuHelpEvderiaBlog);
        }

        public void OpenAboutWindow()
        {
            AboutWindow.ShowDialog();
        }
    }
}
