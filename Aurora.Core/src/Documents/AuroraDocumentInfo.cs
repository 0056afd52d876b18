/*
 * Builds the metadata record written into saved document bundles. The constructor fills every
 * property: fixed literals for the bundle identity, package type and bundle version strings, and
 * ApplicationHelper values for the short version and the document version. All properties keep
 * public setters, so a caller can overwrite any default after construction.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;

namespace Aurora.Core.Documents
{
    public class AuroraDocumentInfo : IDocumentInfo
    {
        #region Public Properties

        public string CFBundleIdentifier { get; set; }

        public string CFBundleInfoDictionaryVersion { get; set; }
        
        public string CFBundleName { get; set; }

        public string CFBundlePackageType { get; set; }

        public string CFBundleShortVersionString { get; set; }

        public string CFBundleVersion { get; set; }

        public string MPMainBundleIdentifier { get; set; }

        public string DocumentVersion { get; set; }

        #endregion

        public AuroraDocumentInfo()
        {
            Init();
        }

        #region Private Methods
        
        private void Init()
        {
            CFBundleIdentifier = "com.aurorahdr2019.auh";
            CFBundleInfoDictionaryVersion = "6.0";
            CFBundleName = "documentbundle";
            CFBundlePackageType = "auh";
            CFBundleShortVersionString = GetApplicationVersion();
            CFBundleVersion = "1226";
            MPMainBundleIdentifier = "com.telmenia.aurorahdr2019";
            DocumentVersion = ApplicationHelper.Instance.DocumentVersion.ToString();
        }

        private string GetApplicationVersion()
        {
            var version = ApplicationHelper.Instance.AppVersion;
            return string.Format("{0}.", version.Major) +
                string.Format("{0}.", version.Minor) +
                string.Format("{0}", version.Build);
        } 
        
        #endregion
    }
}
