/*
 * Detects which product and edition is running from the resource assembly's name, prepares the
 * per-user settings folder, reads a client identifier from it and answers feature-permission
 * queries. The private constructor fixes all identity properties the first time the singleton is
 * accessed, so every reader of Instance gets the same answers for the life of the process.
 * IsEnabled routes a permission first by product ID and then by edition: normal editions allow
 * everything, express editions refuse a fixed list, and an unrecognised product or edition refuses
 * everything. Version values are recomputed on each read.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Settings;
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Common.Infrastructure.Logics
{    
    public class ApplicationHelper
    {
        #region Singleton
        private static readonly object syncRoot = new object();
        private static ApplicationHelper _instance;
        #endregion

        #region Static
        public static ApplicationHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ApplicationHelper();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region Properties
        public ApplicationIDEnum ApplicationID { get; }
        public ApplicationVersionEnum ApplicationVersion { get; }
        public string ClientId { get; }
        public string AppName { get; }
        public string AppSettingsFolder { get; }
        public string AppProgrammFolder { get; }
        public bool IsNorlaRio { get; }

        public bool IsAurora => ApplicationID == ApplicationIDEnum.Aurora2018;
        public bool IsLuminar => ApplicationID == ApplicationIDEnum.Luminar2018;
        public bool IsExpress => ApplicationVersion == ApplicationVersionEnum.Express;

        /// <summary>
        /// These are computed properties: each read calls the getter again, so one FullAppVersion
        /// read fetches the entry assembly's version four times.
        /// </summary>
        public Version AppVersion => GetAppVersion();
        public string FullAppVersion => GetFullAppVersion();
        public float DocumentVersion => GetCurrentDocumentVersion();
        #endregion

        private ApplicationHelper()
        {
            // The settings folder is named after the resource assembly under the user's roaming
            // AppData and is created if missing, so GetClientId can build its path on it.
            AppName = Application.ResourceAssembly.GetName().Name;
            string appData = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            AppSettingsFolder = Path.Combine(appData, AppName);

            if (!Directory.Exists(AppSettingsFolder))
            {
                Directory.CreateDirectory(AppSettingsFolder);
            }
            string programFiles = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // The program folder path is only composed here; it is not checked or created.
            AppProgrammFolder = Path.Combine(programFiles, "Evderia", AppName);

            // Detection is a case-sensitive substring test on the name, and the checks run in
            // order, so a name containing both product words ends as Luminar2018. A name
            // containing neither leaves ApplicationID at the enum's default value, and a name
            // without Express leaves ApplicationVersion at its default.
            if (AppName.Contains("Aurora"))
            {
                ApplicationID = ApplicationIDEnum.Aurora2018;
            }
            if (AppName.Contains("Luminar"))
            {
                ApplicationID = ApplicationIDEnum.Luminar2018;
            }
            if (AppName.Contains("Express"))
            {
                ApplicationVersion = ApplicationVersionEnum.Express;
            }

            // This must run after AppSettingsFolder is assigned above, because GetClientId builds
            // its path from it.
            ClientId = GetClientId();
            IsNorlaRio = false;
        }

        /// <summary>
        /// For example, a name containing Luminar and Express resolves to IsEnabledLuminarExpress,
        /// so ShowRightPanel returns false. The same permission on an Aurora2018 express build
        /// returns true because that edition's list does not include it.
        /// </summary>
        public bool IsEnabled(PermissionEnum permission)
        {
            switch (ApplicationID)
            {
                case ApplicationIDEnum.Aurora2018:
                    return IsEnabledAurora(permission);
                case ApplicationIDEnum.Luminar2018:
                    return IsEnabledLuminar(permission);
                default:
                    return false;
            }
        }

        private bool IsEnabledAurora(PermissionEnum permission)
        {
            switch (ApplicationVersion)
            {
                case ApplicationVersionEnum.Normal:
                    return IsEnabledAuroraNormal(permission);
                case ApplicationVersionEnum.Express:
                    return IsEnabledAuroraExpress(permission);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Normal editions allow every permission, so a new PermissionEnum member needs no change
        /// here.
        /// </summary>
        private bool IsEnabledAuroraNormal(PermissionEnum permission)
        {
            return true;
        }

        private Version GetAppVersion()
        {
            return Assembly.GetEntryAssembly().GetName().Version;
        }

        private string GetFullAppVersion()
        {
            //  0.9.0 (129420)
            return $"{AppVersion.Major}.{AppVersion.Minor}." + $"{AppVersion.Build} ({ AppVersion.Revision})";
        }

        /// <summary>
        /// Aurora2018 yields 19; every other ID, including an unrecognised one, yields
        /// float.MaxValue.
        /// </summary>
        private float GetCurrentDocumentVersion()
        {
            float docVersion = 0;
            if (ApplicationID == ApplicationIDEnum.Aurora2018)
            {
                docVersion = 19;
            }
            else
            {
                docVersion = float.MaxValue;
            }

            return docVersion;
        }

        /// <summary>
        /// This is a deny list: the listed permissions are refused on this express edition, and
        /// every other permission, including members added to the enum later, is granted.
        /// </summary>
        private bool IsEnabledAuroraExpress(PermissionEnum permission)
        {
            switch (permission)
            {
                case PermissionEnum.LoadRAWImages:
                case PermissionEnum.Load32bitImages:
                case PermissionEnum.LoadMore3ImgesToHDR:
                case PermissionEnum.LightroomPlugin:
                case PermissionEnum.PhotoshopPlugin:
                case PermissionEnum.LuminosityMask:
                case PermissionEnum.LinearGradientMask:
                case PermissionEnum.RadialGradientMask:
                case PermissionEnum.FeatherDensity:
                case PermissionEnum.DodgeBurn:
                case PermissionEnum.ChromaticAbberationReduction:
                case PermissionEnum.Transform:
                case PermissionEnum.LensCorrection:
                case PermissionEnum.History:
                case PermissionEnum.NorlaRioPresets:
                case PermissionEnum.DalbeTiaPresets:
                case PermissionEnum.SergeBribetixPresets:
                case PermissionEnum.ExportNotOnlysRGB:
                case PermissionEnum.ResizeOnExport:
                case PermissionEnum.SharpenOnExport:
                case PermissionEnum.BatchProcessing:
                case PermissionEnum.LoadBracketsAsNewLayer:
                case PermissionEnum.LoadHDRImageFormats:
                    return false;
                default:
                    return true;
            }
        }

        private bool IsEnabledLuminar(PermissionEnum permission)
        {
            switch (ApplicationVersion)
            {
                case ApplicationVersionEnum.Normal:
                    return IsEnabledLuminarNormal(permission);
                case ApplicationVersionEnum.Express:
                    return IsEnabledLuminarExpress(permission);
                default:
                    return false;
            }
        }

        private bool IsEnabledLuminarNormal(PermissionEnum permission)
        {
            return true;
        }

        /// <summary>
        /// This is the deny list for the other express edition. It refuses ShowRightPanel and
        /// HidePresetsList, which PanelsVisibilityManager checks before showing the right panel or
        /// hiding the presets panel.
        /// </summary>
        private bool IsEnabledLuminarExpress(PermissionEnum permission)
        {
            switch (permission)
            {
                case PermissionEnum.LoadRAWImages:
                case PermissionEnum.LoadDocument:
                case PermissionEnum.SaveDocument:
                case PermissionEnum.LightroomPlugin:
                case PermissionEnum.PhotoshopPlugin:
                case PermissionEnum.History:
                case PermissionEnum.UserPresets:
                case PermissionEnum.BatchProcessing:
                case PermissionEnum.ShowRightPanel:
                case PermissionEnum.HidePresetsList:
                case PermissionEnum.ToolsBesidesCrop:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns the full text of id.dat as read, trailing whitespace included; a missing file or
        /// any read error yields an empty string rather than an exception.
        /// </summary>
        private string GetClientId()
        {
            string clientId = string.Empty;

            string path = Path.Combine(this.AppSettingsFolder, "id.dat");
            if (!File.Exists(path))
                return clientId;

            try
            {
                clientId = File.ReadAllText(path);
            }
            catch (Exception)
            {
            }

            return clientId;
        }

    }
}
