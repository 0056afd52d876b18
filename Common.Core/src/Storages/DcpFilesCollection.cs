/*
 * Catalogs camera colour profile (.dcp) files and per-camera default choices in static state,
 * built once by the static constructor. Init finds the shared profile root and indexes standard
 * profiles by canonized file name and camera-specific folders by canonized folder name. It then
 * lists user profiles kept in the application's settings folder, and loads and rewrites the
 * defaults file. Public lookups canonize camera name plus model and expand the result into
 * synonyms with the GetCanonizedDcpName and GetDcpSynonymsForName extensions. User profiles are
 * copied or extracted into the recent folder and tracked in memory. Default choices are written
 * back to XML on every change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.Common;
using Common.Infrastructure.Logics;
using static Common.Localizer.Helpers.TranslatorExtension;

namespace Common.Core.Storages
{
    /// <summary>
    /// This class provides access to All DCP files on disk 
    /// </summary>
    public static class DcpFilesCollection
    {
        static DcpFilesCollection()
        {
            Init();
        }

        private static readonly string _dcpFileExtension = ".dcp";
        private static readonly string _defaultProfilesSettingsFile = "DefaultCameraProfiles.xml";

        private static readonly string _adobeCameraProfilesPathAddition = @"Adobe\CameraRaw\CameraProfiles\";
        private static readonly string _adobeAdobeStandardPathAddition = @"Adobe Standard\";
        private static readonly string _adobeCameraSpecificPathAddition = @"Camera\";
        private static readonly string _recentCameraProfilesPathAddition = @"Data\CameraProfiles\";
        private static readonly string _adobeAdobeStandardNameAddition = "Adobe Standard";
        private static readonly string _adobeCameraDefaultNameAddition = "Camera Default";
        /// <summary>
        /// Filled in Init from the two name suffixes, so they can be appended to canonized camera
        /// names in GetStandardProfiles.
        /// </summary>
        private static string _adobeAdobeStandardNameAdditionCanonized;
        private static string _adobeCameraDefaultNameAdditionCanonized;

        private static string _defaultsPath;
        private static bool _defaultProfilesLoadFailed;

        /// <summary>
        /// Root of the shared profile tree. GetProfileName also uses it as the prefix that tells
        /// shared profiles from user ones.
        /// </summary>
        private static string _standardPathesStart;
        /// <summary>
        /// Standard profiles sit directly in this folder; camera-specific ones sit in per-camera
        /// subfolders of _specificPath.
        /// </summary>
        private static string _standardPath;
        private static string _specificPath;
        private static string _userPath;
        /// <summary>
        /// Folder holding user-added profiles; InitPathes creates it if it is missing.
        /// </summary>
        private static string _recentPath;

        /// <summary>
        /// Key - canonized camera name
        /// </summary>
        private static Dictionary<string, string> _defaultProfiles;
        /// <summary>
        /// Key - canonized dcp name
        /// </summary>
        private static Dictionary<string, string> _standardProfiles;
        /// <summary>
        /// Key - canonized camera name
        /// </summary>
        private static Dictionary<string, string> _specificPathes;
        /// <summary>
        /// Full paths of user profiles in the recent folder; AddToRecent keeps it free of exact
        /// duplicates.
        /// </summary>
        private static List<string> _recentProfiles;

        /// <summary>
        /// An empty path stands for the application's own default profile. GetProfileName,
        /// SetAsDefault and GetDefaultProfile all follow this convention.
        /// </summary>
        public static string LuminarDefaultProfilePath { get { return string.Empty; } }
        public static string LuminarDefaultProfileName { get { return "Luminar Default".Translate(); } }

        private static void Init()
        {
            // Paths come first because every Init step below reads them.
            InitPathes();

            _adobeAdobeStandardNameAdditionCanonized = _adobeAdobeStandardNameAddition.GetCanonizedDcpName();
            _adobeCameraDefaultNameAdditionCanonized = _adobeCameraDefaultNameAddition.GetCanonizedDcpName();
            // The dictionaries must exist before the Init steps that fill them.
            _defaultProfiles = new Dictionary<string, string>();
            _standardProfiles = new Dictionary<string, string>();
            _specificPathes = new Dictionary<string, string>();
            _recentProfiles = new List<string>();
            InitStandardProfiles();
            InitSpecificPathes();
            InitRecentProfiles();
            LoadDefaultProfiles();
            // Saving right after a successful load rewrites the file with only the entries that
            // survived the load checks.
            if (!_defaultProfilesLoadFailed)
                SaveDefaultProfiles();
        }

        /// <summary>
        /// Gets Profile Name taking into account the cameraName and cameraModel
        /// Also empty path results to "Luminar Default" name
        /// </summary>
        /// <param name="path">Full path to DCP</param>
        /// <param name="cameraName">Canonized Camera Name</param>
        /// <param name="cameraModel">Canonized Camera Model</param>
        /// <returns>User profile name to display</returns>
        public static string GetProfileName(string path, string cameraName, string cameraModel)
        {
            if (string.IsNullOrEmpty(path))
                return LuminarDefaultProfileName;

            var fileName = Path.GetFileNameWithoutExtension(path);

            // Profiles outside the shared root are shown by their bare file name.
            if (!path.StartsWith(_standardPathesStart, StringComparison.CurrentCultureIgnoreCase))
                return fileName;

            if (string.IsNullOrEmpty(cameraName))
                return fileName;

            var displayName = fileName;

            // Camera name, then model, are stripped as leading text, ignoring case, and the rest
            // is trimmed. Example: "Maker X100 Standard.dcp" with name "Maker" and model "X100"
            // gives "X100 Standard", then "Standard".
            if (displayName.ToLower().StartsWith(cameraName.ToLower()))
                displayName = displayName.Substring(cameraName.Length, displayName.Length - cameraName.Length).Trim();
            
            if (string.IsNullOrEmpty(cameraModel))
                return displayName;

            if (displayName.ToLower().StartsWith(cameraModel.ToLower()))
                displayName = displayName.Substring(cameraModel.Length, displayName.Length - cameraModel.Length).Trim();

            // If the name held nothing but camera and model, the full file name is shown instead
            // of an empty label.
            if (string.IsNullOrEmpty(displayName))
                return fileName;

            return displayName;
        }

        /// <summary>
        /// Gets full paths to Profiles supplied with Adobe DNG Converter
        /// </summary>
        /// <param name="cameraName">Canonized camera name</param>
        /// <param name="cameraModel">Canonized camera model</param>
        /// <returns>Full paths to Profiles</returns>
        public static List<string> GetStandardProfiles(string cameraName, string cameraModel)
        {
            var ret = new List<string>();

            // Name and model are joined before canonizing, so either may be null or empty. An
            // empty canonized result gives no profiles.
            var cameraFullName = (cameraName + cameraModel).GetCanonizedDcpName();

            if (string.IsNullOrEmpty(cameraFullName))
                return ret;

            var synonyms = cameraFullName.GetDcpSynonymsForName();


            foreach (var synonym in synonyms)
            {
                // These keys match only when canonizing a whole standard file name, extension
                // included, gives exactly synonym plus suffix plus extension.
                var adobeStandardName = synonym + _adobeAdobeStandardNameAdditionCanonized + _dcpFileExtension;
                var cameraStandardName = synonym + _adobeCameraDefaultNameAdditionCanonized + _dcpFileExtension;

                // For each synonym, the order is: standard profile, then camera default, then the
                // camera folder's files. The result order therefore follows the synonym order.
                if (_standardProfiles.ContainsKey(adobeStandardName))
                    ret.Add(_standardProfiles[adobeStandardName]);

                if (_standardProfiles.ContainsKey(cameraStandardName))
                    ret.Add(_standardProfiles[cameraStandardName]);

                // Every .dcp file in the camera's own folder is added. The same path can appear
                // more than once if several synonyms lead to the same file or folder.
                if (_specificPathes.ContainsKey(synonym))
                    ret.AddRange(GetDcpFilesFromFolder(_specificPathes[synonym]));
            }

            return ret;
        }

        /// <summary>
        /// Gets all previously selected profiles by user. These profiles are saved in Data/CameraProfiles folder
        /// </summary>
        /// <returns></returns>
        public static List<string> GetRecentProfiles()
        {
            // Returns a copy, so callers cannot change the tracked list.
            return _recentProfiles.ToList();
        }

        /// <summary>
        /// Saves DCP file to On-Disk storage.
        /// For existing profiles nothing save
        /// For DNG profiles copies embedded in DNG data to DCP file
        /// </summary>
        /// <param name="path">path to DCP file</param>
        /// <param name="isDNG">If true then path is DNG</param>
        /// <returns>Resulting path for DCP profile. String.Empty if error</returns>
        public static string AddUserProfile(string path, bool isDNG = false)
        {
            // The target keeps the source's base name, so an earlier user profile with that name
            // in the recent folder is replaced.
            var newDcpPath = GetUserDcpPath(path);

            if (isDNG)
            {
                if (!CreateDcpFromDng(path, newDcpPath))
                {
                    return string.Empty;
                }
            }
            else
            {
                // Exceptions from the copy are not caught here and reach the caller.
                CopyDcpToRecent(path, newDcpPath);
            }
            
            // Added even when the copy was skipped because the source already was the target.
            AddToRecent(newDcpPath);
            return newDcpPath;
        }

        /// <summary>
        /// Removes file from recent storage and deletes it from disk
        /// </summary>
        /// <param name="path">Path to DCP file</param>
        /// <returns>true if remove successfull</returns>
        public static bool RemoveUserProfile(string path)
        {
            bool ret = true;
            // A file that is already gone counts as success and is still dropped from the list. A
            // failed delete leaves it listed and returns false.
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                    ret = false;
                }
            }

            if (ret)
                RemoveFromRecent(path);

            return ret;
        }

        private static string GetUserDcpPath(string path)
        {
            // Example: C:\x\My.dng becomes <recent folder>\My.dcp. "DCP" is used when no file name
            // is returned.
            return Path.Combine(_recentPath, (Path.GetFileNameWithoutExtension(path) ?? "DCP") + _dcpFileExtension);
        }

        private static void AddToRecent(string newPath)
        {
            // Matching is exact and case-sensitive on the path string.
            if (!_recentProfiles.Contains(newPath))
                _recentProfiles.Add(newPath);
        }

        private static void RemoveFromRecent(string path)
        {
            if (_recentProfiles.Contains(path))
                _recentProfiles.Remove(path);
        }

        private static void CopyDcpToRecent(string path, string newPath)
        {
            // The case-insensitive comparison skips copying a file onto itself, which File.Copy
            // would reject.
            if (path.Equals(newPath, StringComparison.CurrentCultureIgnoreCase))
                return;
            File.Copy(path, newPath, true);
        }

        private static bool CreateDcpFromDng(string dngPath, string dcpPath)
        {
            // The old file is removed first so extraction writes a fresh one. If that delete
            // fails, the whole call fails.
            if (File.Exists(dcpPath))
            {
                try
                {
                    File.Delete(dcpPath);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return dngPath.GetExtractedDcpProfileFromDng(dcpPath);
        }

        /// <summary>
        /// Sets default DCP per canonized camera name and Model.
        /// If path==String.Empty, clears DCP default
        /// </summary>
        /// <param name="path"></param>
        /// <param name="cameraName">Canonized Camera Name</param>
        /// <param name="cameraModel">Canonized Camera Model</param>
        public static void SetAsDefault(string path, string cameraName, string cameraModel)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // A non-empty path to a missing file is ignored and nothing changes.
                if (!File.Exists(path))
                    return;
            }

            var cameraFullName = (cameraName + cameraModel).GetCanonizedDcpName();

            if (string.IsNullOrEmpty(cameraFullName))
                return;

            var synonyms = cameraFullName.GetDcpSynonymsForName();

            // The choice is stored under every synonym, so a later lookup by any equivalent
            // canonized name finds it.
            foreach (var synonym in synonyms)
            {
                if (string.IsNullOrEmpty(path))
                {
                    _defaultProfiles.Remove(synonym);
                }
                else
                {
                    if (_defaultProfiles.ContainsKey(synonym))
                        _defaultProfiles[synonym] = path;
                    else
                        _defaultProfiles.Add(synonym, path);
                }
            }
            // Saved after each call, even when a clear removed nothing.
            SaveDefaultProfiles();
        }

        /// <summary>
        /// Gets default profile per canonized camera name and model.
        /// If not found returns the Luminar default profile path (String.Empty)
        /// </summary>
        /// <param name="cameraName">Canonized Camera Name</param>
        /// <param name="cameraModel">Canonized Camera Model</param>
        /// <returns>String.Empty if not found</returns>
        public static string GetDefaultProfile(string cameraName, string cameraModel)
        {
            // Uses the same canonizing as SetAsDefault, so both agree on the key.
            var cameraFullName = (cameraName + cameraModel).GetCanonizedDcpName();

            if (string.IsNullOrEmpty(cameraFullName))
                return LuminarDefaultProfilePath;

            // Only the exact canonized name is looked up here. Other spellings are covered because
            // SetAsDefault stores every synonym.
            if (!_defaultProfiles.ContainsKey(cameraFullName))
                return LuminarDefaultProfilePath;

            return _defaultProfiles[cameraFullName];
        }

        private static void InitPathes()
        {
            InitCameraProfilesPath();
            var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            _standardPath = Path.Combine(_standardPathesStart, _adobeAdobeStandardPathAddition);
            _specificPath = Path.Combine(_standardPathesStart, _adobeCameraSpecificPathAddition);
            _userPath = Path.Combine(appDataFolder, _adobeCameraProfilesPathAddition);
            // Recent profiles and the defaults file both live under the application's settings
            // folder.
            _recentPath = Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, _recentCameraProfilesPathAddition);
            _defaultsPath = Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, _defaultProfilesSettingsFile);
            // Created up front so later copies and extractions have a target folder.
            if (!Directory.Exists(_recentPath))
                Directory.CreateDirectory(_recentPath);
        }

        private static void InitCameraProfilesPath()
        {
            // The shared folder under common application data is preferred. An installed
            // application's folder is searched only when that folder is missing.
            _standardPathesStart = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _adobeCameraProfilesPathAddition);
            if (Directory.Exists(_standardPathesStart))
                return;

            var programFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Adobe");
            if (!Directory.Exists(programFolder))
                return;
            var directories = Directory.GetDirectories(programFolder, "*Lightroom*");
            if (directories.Count() == 0)
                return;
            var resourceFolder = string.Empty;
            // Later matches overwrite earlier ones, so the last matching folder that has a
            // Resources subfolder is used.
            for (int i = 0; i < directories.Count(); i++)
            {
                var resourceSubFolders = Directory.GetDirectories(directories[i], "Resources");
                if (resourceSubFolders.Count() != 0)
                    resourceFolder = resourceSubFolders[0];
            }

            // If any search step finds nothing, the start path stays at the missing common-data
            // folder, and the Init steps then find no profiles.
            if (string.IsNullOrEmpty(resourceFolder))
                return;

            var cameraProfilesFolders = Directory.GetDirectories(resourceFolder, "CameraProfiles");
            if (cameraProfilesFolders.Count() == 0)
                return;
            _standardPathesStart = cameraProfilesFolders[0];
        }

        private static void InitStandardProfiles()
        {
            if (!Directory.Exists(_standardPath))
                return;
            var standardProfiles = GetDcpFilesFromFolder(_standardPath);
            foreach (var standardProfile in standardProfiles)
            {
                var fileName = new FileInfo(standardProfile).Name;
                var canonized = fileName.GetCanonizedDcpName();
                // Add requires distinct canonized names. A repeated name throws, and here that
                // happens inside the static constructor.
                _standardProfiles.Add(canonized, standardProfile);
            }
        }

        private static void InitSpecificPathes()
        {
            if (!Directory.Exists(_specificPath))
                return;
            var subsFolders = Directory.GetDirectories(_specificPath);
            foreach (var subFolder in subsFolders)
            {
                // Each subfolder stands for one camera; its canonized folder name is the lookup
                // key.
                var cameraName = new DirectoryInfo(subFolder).Name;
                var canonized = cameraName.GetCanonizedDcpName();
                _specificPathes.Add(canonized, subFolder);
            }
        }

        private static void InitRecentProfiles()
        {
            // Picks up profiles added in earlier sessions.
            _recentProfiles.AddRange(GetDcpFilesFromFolder(_recentPath));
        }

        private static IEnumerable<string> GetDcpFilesFromFolder(string path)
        {
            // A missing folder gives an empty sequence instead of an exception.
            if (!Directory.Exists(path))
                return new string[0];
            return Directory.GetFiles(path, $"*{_dcpFileExtension}");
        }

        private static void LoadDefaultProfiles()
        {
            if (!File.Exists(_defaultsPath))
                return;

            // Any read or parse failure is swallowed and marks the load as failed. Clear runs only
            // after parsing succeeds, so a bad file leaves the current entries intact.
            try
            {
                var fileContent = File.ReadAllText(_defaultsPath);
                var defaultProfilesModels = new List<DCPDefault>();
                if (!EncodingHelper.FromXmlString(ref defaultProfilesModels, fileContent))
                {
                    _defaultProfilesLoadFailed = true;
                    return;
                }
                _defaultProfiles.Clear();
                foreach (var defaultProfilesModel in defaultProfilesModels)
                {
                    // The first entry per camera wins. Entries with no path or a missing file are
                    // skipped, so stale defaults disappear.
                    if (!_defaultProfiles.ContainsKey(defaultProfilesModel.CanonizedCameraNameModel) 
                        && !string.IsNullOrEmpty(defaultProfilesModel.DefaultDcpFileName) 
                        && File.Exists(defaultProfilesModel.DefaultDcpFileName))

                        _defaultProfiles.Add(defaultProfilesModel.CanonizedCameraNameModel, defaultProfilesModel.DefaultDcpFileName);
                }
            }
            catch (Exception)
            {
                _defaultProfilesLoadFailed = true;
            }
        }

        private static void SaveDefaultProfiles()
        {
            // Writes every dictionary entry as a DCPDefault. Write failures are swallowed, so
            // memory can differ from disk until the next successful save.
            try
            {
                var defaultProfilesModels = new List<DCPDefault>();
                foreach (var item in _defaultProfiles)
                {
                    defaultProfilesModels.Add(new DCPDefault(item.Key, item.Value));
                }
                var fileContent = defaultProfilesModels.ToXmlString();
                File.WriteAllText(_defaultsPath, fileContent);
            }
            catch (Exception)
            {}
        }
    }
}
