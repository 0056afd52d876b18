/*
 * Each account menu action asks the shared URL manager to open one of its stored addresses. The
 * class keeps no state and subscribes to nothing, so it can be created and called at any time
 * without setup.
 */
using Common.Infrastructure.Logics;

namespace Aurora.TopMenu.Models
{
    public class TelmeniaAccountMenuModel
    {
        public void LogIn()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuAccountLogIn);
        }

        public void QuickAccess()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuAccountQuickAccess);
        }

        public void MySoftware()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuAccountMySoftware);
        }

        public void PhotoContests()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuAccountPhotoContests);
        }

        public void ExclusiveVideos()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuAccountExclusiveVideos);
        }

        public void ContactTelmenia()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlMenuAccountContactEvderia);
        }
    }
}
