/*
 * Code-behind for the update window: says whether the running version is current, shows the
 * update's description, and downloads the installer with progress through the request helper's
 * callbacks, then starts it. Closing the window cancels a running download.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using Common.Localizer.Helpers;
using Common.Update.Interfaces;

namespace Common.Update.Views
{
    internal partial class UpdateWindow : Window
    {
        private readonly IRequestHelper _requestHelper;
        private bool _isClosed;

        public UpdateWindow(IRequestHelper requestHelper, IVersionHelper versionHelper, string actualVersion, bool isNewer, string description)
        {
            InitializeComponent();
            _requestHelper = requestHelper;

            var currentVersion = versionHelper.GetApplicationVersion();
            if (isNewer)
            {
                StatusText.Text = string.Format("Version {0} is available. You have version {1}.".Translate(), actualVersion, currentVersion);
            }
            else if (string.IsNullOrEmpty(actualVersion))
            {
                StatusText.Text = "The update server cannot be reached. Please try again later.".Translate();
            }
            else
            {
                StatusText.Text = string.Format("You have the latest version {0}.".Translate(), currentVersion);
            }

            DescriptionText.Text = description;
            DownloadButton.IsEnabled = isNewer;

            _requestHelper.LoadingStarted = OnLoadingStarted;
            _requestHelper.ProgressChanged = OnProgressChanged;
            _requestHelper.LoadingFinished = OnLoadingFinished;
        }

        private void OnDownloadClick(object sender, RoutedEventArgs e)
        {
            DownloadButton.IsEnabled = false;
            ProgressText.Text = "Downloading...".Translate();
            _requestHelper.DownloadApplicationAsync();
        }

        /// <summary>
        /// Called on the download thread with the installer's size in megabytes.
        /// </summary>
        private void OnLoadingStarted(double size)
        {
            Dispatcher.Invoke(() => DownloadProgress.Maximum = size > 0 ? size : 1);
        }

        private void OnProgressChanged(double progress)
        {
            Dispatcher.Invoke(() =>
            {
                DownloadProgress.Value = progress;
                ProgressText.Text = string.Format("{0} of {1} MB".Translate(), progress, DownloadProgress.Maximum);
            });
        }

        /// <summary>
        /// A downloaded installer is started and the window closes; a cancelled one is left alone.
        /// </summary>
        private void OnLoadingFinished(bool result)
        {
            Dispatcher.Invoke(() =>
            {
                if (_isClosed)
                {
                    return;
                }

                if (!result)
                {
                    ProgressText.Text = "The installer cannot be downloaded.".Translate();
                    DownloadButton.IsEnabled = true;
                    return;
                }

                Process.Start(_requestHelper.GetDownloadPath());
                Close();
            });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            _isClosed = true;
            _requestHelper.FinishUpdate();
            base.OnClosing(e);
        }
    }
}
