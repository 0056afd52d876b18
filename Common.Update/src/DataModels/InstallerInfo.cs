/*
 * Describes the installer package for the latest release, with its version and a plain and a fast
 * address, and IsValid tells a filled record from the empty default.
 */
using Common.Update.Helpers;
using System;

namespace Common.Update.DataModels
{
    [Serializable]
    public class InstallerInfo
    {
        public string Version { get; set; }
        public string InstallerUrl { get; set; }
        public string InstallerFastUrl { get; set; }

        public InstallerInfo()
        {
            Version = string.Empty;
            InstallerUrl = string.Empty;
            InstallerFastUrl = string.Empty;
        }

        public Version GetVersion()
        {
            return VersionHelper.GetVersion(Version);
        }

        /// <summary>
        /// false selects InstallerUrl and true selects InstallerFastUrl.
        /// </summary>
        public string GetDataUrl(bool isFast)
        {
            if (!isFast)
            {
                return InstallerUrl;
            }

            return InstallerFastUrl;
        }

        /// <summary>
        /// An empty or unparsable Version, or either empty address, makes the record invalid.
        /// </summary>
        public bool IsValid()
        {
            return GetVersion() != null && !string.IsNullOrEmpty(InstallerUrl) && !string.IsNullOrEmpty(InstallerFastUrl);
        }
    }
}
