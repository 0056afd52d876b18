/*
 * Talks to the update server over HTTP. It fetches the application manifest and then the installer
 * record that the manifest points to, reads the update description, and downloads the installer to
 * a file on a BackgroundWorker. Both records are cached in fields, so GetActualVersion has to run
 * before GetUpdateDescription or a download has an address to use. The download reports its size
 * in megabytes when it starts and its running total as it goes, then calls LoadingFinished with
 * whether a complete file was written. Network failures are swallowed and turned into null, an
 * empty string or an empty record.
 */
using Common.Infrastructure.Common;
using Common.Infrastructure.Logics;
using Common.Update.DataModels;
using Common.Update.Interfaces;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;

namespace Common.Update.Helpers
{
    public class HttpRequestHelper : IRequestHelper
    {
        #region Constants

        private const int BufferSize = 4096;

        #endregion

        #region Fields

        private readonly BackgroundWorker _loadingWorker;
        private AppInstallInfo _appInstallInfo;
        private InstallerInfo _installerInfo;
        private double _size;
        private double _progress;

        #endregion

        #region IRequestHelper

        public Action<double> ProgressChanged { get; set; }

        public Action<double> LoadingStarted { get; set; }

        public Action<bool> LoadingFinished { get; set; }

        #endregion

        public HttpRequestHelper()
        {
            _appInstallInfo = new AppInstallInfo();
            _installerInfo = new InstallerInfo();
            // Cancellation support lets FinishUpdate stop the download between buffer reads, and
            // progress reporting feeds OnProgressChanged.
            _loadingWorker = new BackgroundWorker {WorkerReportsProgress = true, WorkerSupportsCancellation = true};
            _loadingWorker.DoWork += OnDoWork;
            _loadingWorker.ProgressChanged += OnProgressChanged;
            _loadingWorker.RunWorkerCompleted += OnWorkCompleted;
        }

        #region Public methods

        public void DownloadApplicationAsync()
        {
            // Needs GetActualVersion to have loaded a valid installer record, otherwise the worker
            // writes nothing and completion reports false; starting again while a download runs
            // makes BackgroundWorker throw.
            _loadingWorker.RunWorkerAsync();
        }

        public void FinishUpdate()
        {
            // Only requests cancellation; the worker notices at its next loop check, so the file
            // may be left partly written.
            if (_loadingWorker.IsBusy)
            {
                _loadingWorker.CancelAsync();
            }
        }

        public string GetInstallFileName()
        {
            return UrlManager.Instance.FileInstaller;
        }

        /// <summary>
        /// The manifest loads first because the installer record is fetched from its
        /// InstallerInfoUrl; each record is refetched only while invalid, so a failed fetch leaves
        /// empty defaults, returns an empty version and is retried on the next call.
        /// </summary>
        public string GetActualVersion()
        {
            if (!_appInstallInfo.IsValid())
            {
                _appInstallInfo = GetAppInstallInfo();
            }

            if (!_installerInfo.IsValid())
            {
                _installerInfo = GetInstallerInfo();
            }

            return _appInstallInfo.Version;
        }

        public string GetUpdateDescription()
        {
            // Uses the cached manifest, so before GetActualVersion has filled it the address is
            // empty and the result is an empty string.
            return GetRedirectedContent(_appInstallInfo.DescriptionUrl);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sends a HEAD request and converts ContentLength to megabytes with two decimals, so
        /// 52,428,800 bytes gives 52.43; an invalid record or a failed request gives 0.
        /// </summary>
        private double GetSize()
        {
            if (!_installerInfo.IsValid())
            {
                return 0;
            }

            using (HttpWebResponse response = GetResponse(_installerInfo.InstallerUrl, "HEAD"))
            {
                if (response == null)
                {
                    return 0;
                }

                return Math.Round(response.ContentLength/1000000.0, 2);
            }
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            if (!_installerInfo.IsValid())
            {
                return;
            }

            using (HttpWebResponse response = GetResponse(_installerInfo.InstallerUrl, "GET"))
            {
                // The size comes from a separate HEAD request made while the GET response is still
                // open, and LoadingStarted runs on the worker thread.
                _size = GetSize();
                LoadingStarted?.Invoke(_size);

                using (Stream responseToDownload = response?.GetResponseStream())
                {
                    // The file is created, truncating any earlier one, before the null-stream
                    // check, so a failed request still leaves an empty file but no true result.
                    using (FileStream fileStream = new FileStream(GetDownloadPath(), FileMode.Create))
                    {
                        byte[] buffer = new byte[BufferSize];
                        if (responseToDownload == null)
                        {
                            return;
                        }

                        int size = responseToDownload.Read(buffer, 0, buffer.Length);
                        _progress = 0;

                        while (size > 0)
                        {
                            if (_loadingWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }

                            fileStream.Write(buffer, 0, size);
                            // Progress accumulates in megabytes; the percentage passed to
                            // ReportProgress is unused because the handler reads this field.
                            _progress += size / 1000000.0;
                            size = responseToDownload.Read(buffer, 0, buffer.Length);
                            _loadingWorker.ReportProgress(0);
                        }

                        e.Result = true;
                    }
                }
            }
        }

        public string GetDownloadPath()
        {
            return Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, GetInstallFileName());
        }

        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The checks short-circuit in this order because reading Result after an error or
            // cancellation throws; a file missing at the download path also counts as failure.
            bool result = e.Error == null && !e.Cancelled && e.Result is true &&
                          File.Exists(GetDownloadPath());
            // Unlike the other callbacks, this one is invoked without a null check, so a handler
            // must be assigned before the download starts.
            LoadingFinished.Invoke(result);
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressChanged?.Invoke(Math.Round(_progress, 2));
        }

        private HttpWebResponse GetResponse(string url, string requestMethod = null)
        {
            HttpWebRequest request = WebRequest.CreateHttp(url);
            if (!string.IsNullOrEmpty(requestMethod))
            {
                request.Method = requestMethod;
            }

            request.KeepAlive = true;
            HttpWebResponse response = null;
            try
            {
                // HttpWebRequest throws WebException for error status codes as well as for
                // connection failures, so both yield null here.
                response = (HttpWebResponse) request.GetResponse();
            }
            catch (WebException)
            {
            }

            return response;
        }

        private AppInstallInfo GetAppInstallInfo()
        {
            AppInstallInfo result = new AppInstallInfo();
            try
            {
                // If the download or EncodingHelper.FromXmlString throws, the empty, invalid
                // record is returned.
                string getRedirectedContent = GetRedirectedContent(UrlManager.Instance.UrlUpdateServer);
                EncodingHelper.FromXmlString<AppInstallInfo>(ref result, getRedirectedContent);
            }
            catch
            {
            }

            return result;
        }

        private InstallerInfo GetInstallerInfo()
        {
            InstallerInfo result = new InstallerInfo();
            try
            {
                string getRedirectedContent = GetRedirectedContent(_appInstallInfo.InstallerInfoUrl);
                EncodingHelper.FromXmlString<InstallerInfo>(ref result, getRedirectedContent);
            }
            catch
            {
            }

            return result;
        }

        private string GetRedirectedContent(string url)
        {
            string content = string.Empty;
            // WebClient follows redirects and decodes the body as UTF-8; any exception, including
            // one from an empty address, leaves content empty.
            using (WebClient webClient = new WebClient
                {Encoding = Encoding.UTF8, Headers = {{HttpRequestHeader.UserAgent, "Other"}}})
            {
                try
                {
                    content = webClient.DownloadString(url);
                }
                catch
                {
                }
            }

            return content;
        }

        #endregion
    }
}
