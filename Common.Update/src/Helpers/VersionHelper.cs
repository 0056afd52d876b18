/*
 * Compares the running application's version with a version string from the update server, and
 * parses version strings without throwing.
 */
using Common.Infrastructure.Logics;
using Common.Update.Interfaces;
using System;

namespace Common.Update.Helpers
{
    public class VersionHelper : IVersionHelper
    {
        private readonly Version _currentAssemblyVersion;
        private readonly string _applicationVersion;

        public VersionHelper()
        {
            _currentAssemblyVersion = ApplicationHelper.Instance.AppVersion;
            _applicationVersion = ApplicationHelper.Instance.FullAppVersion;
        }

        public bool IsVersionActual(string version)
        {
            Version installerVersion = new Version(version);
            return _currentAssemblyVersion.CompareTo(installerVersion) < 0;
        }

        public string GetApplicationVersion()
        {
            return _applicationVersion;
        }

        /// <summary>
        /// Returns null instead of throwing, which the data models' IsValid checks rely on.
        /// </summary>
        public static Version GetVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return null;
            }

            try
            {
                return new Version(version);
            }
            catch
            {
                return null;
            }
        }
    }
}
