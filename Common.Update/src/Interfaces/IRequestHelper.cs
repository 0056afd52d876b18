/*
 * Contract for checking the latest application version, reading its update description and
 * downloading the installer with start, progress and finish callbacks.
 */
using System;

namespace Common.Update.Interfaces
{
    public interface IRequestHelper
    {
        Action<double> ProgressChanged { get; set; }

        Action<double> LoadingStarted { get; set; }

        Action<bool> LoadingFinished { get; set; }

        void DownloadApplicationAsync();

        void FinishUpdate();

        string GetInstallFileName();
        string GetDownloadPath();
        string GetActualVersion();

        string GetUpdateDescription();
    }
}
