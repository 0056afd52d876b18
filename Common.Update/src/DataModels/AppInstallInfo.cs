/*
 * Holds the update manifest for the newest release: its version, the framework version it needs, a
 * description address, an installer-info address, and a plain and a fast address each for the
 * framework, the redistributables and the data. Both version strings are parsed through
 * VersionHelper.GetVersion, and IsValid combines those parses with the address checks so callers
 * can tell a filled manifest from an empty one.
 */
using Common.Update.Helpers;
using System;

namespace Common.Update.DataModels
{
    [Serializable]
    public class AppInstallInfo
    {
        public string Version { get; set; }
        public string FrameworkVersion { get; set; }
        public string DescriptionUrl { get; set; }
        public string InstallerInfoUrl { get; set; }
        public string FrameworkUrl { get; set; }
        public string FrameworkFastUrl { get; set; }
        public string RedistributablesUrl { get; set; }
        public string RedistributablesFastUrl { get; set; }
        public string DataUrl { get; set; }
        public string DataFastUrl { get; set; }

        /// <summary>
        /// Every string starts empty rather than null, so a new instance fails IsValid and the
        /// string checks never see null unless a setter assigns it.
        /// </summary>
        public AppInstallInfo()
        {
            Version = string.Empty;
            FrameworkVersion = string.Empty;
            DescriptionUrl = string.Empty;
            InstallerInfoUrl = string.Empty;
            FrameworkUrl = string.Empty;
            FrameworkFastUrl = string.Empty;
            RedistributablesUrl = string.Empty;
            RedistributablesFastUrl = string.Empty;
            DataUrl = string.Empty;
            DataFastUrl = string.Empty;
        }

        public Version GetFrameworkVersion()
        {
            return VersionHelper.GetVersion(FrameworkVersion);
        }

        public Version GetVersion()
        {
            return VersionHelper.GetVersion(Version);
        }

        /// <summary>
        /// Fails if either version string is empty or unparsable (a Version of "abc" gives null) or
        /// if any of the eight addresses is empty.
        /// </summary>
        public bool IsValid()
        {
            Version version = GetVersion();
            Version frameworkVersion = GetFrameworkVersion();

            return version != null && frameworkVersion != null && !string.IsNullOrEmpty(DescriptionUrl) &&
                   !string.IsNullOrEmpty(InstallerInfoUrl) && !string.IsNullOrEmpty(FrameworkUrl) &&
                   !string.IsNullOrEmpty(FrameworkFastUrl) && !string.IsNullOrEmpty(RedistributablesUrl) &&
                   !string.IsNullOrEmpty(RedistributablesFastUrl) && !string.IsNullOrEmpty(DataUrl) &&
                   !string.IsNullOrEmpty(DataFastUrl);
        }
    }
}
