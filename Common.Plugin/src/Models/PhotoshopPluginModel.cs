/*
 * Finds folders for the host image editor's .8bf filter plug-ins. It answers three questions:
 * where a new plug-in should be copied, where filters are already installed, and where the source
 * application named under PsPlugin.SourceManufacturer keeps its own filter. Lookups start from one
 * of three places: the host registry key opened once in the constructor, a saved application path,
 * or a fixed folder under Program Files. Each candidate is kept only if the folder exists. Folders
 * that may hold filters are then searched recursively for .8bf files and for .lnk shortcuts, whose
 * targets are resolved through Windows Script Host. Methods return empty lists rather than null
 * when nothing is found.
 */
using Common.Plugin.Constants;
using IWshRuntimeLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Common.Plugin.Models
{
    internal class PhotoshopPluginModel
    {
        /// <summary>
        /// Host key under HKLM\Software, or null when the host is not registered; set once by the
        /// constructor and read by every registry lookup.
        /// </summary>
        private RegistryKey _targetRegistry;

        public PhotoshopPluginModel()
        {
            Init();
        }

        /// <summary>
        /// Reflects the registry as it was when this instance was built, since the key is opened
        /// only in the constructor.
        /// </summary>
        public bool IsHostAppRegistered()
        {
            return _targetRegistry != null;
        }

        /// <summary>
        /// Prefers the plug-in folder beside the executable at savedAppPath; only when that yields
        /// nothing does it fall back to each version's ApplicationPath in the registry, so the
        /// result holds zero, one or several folders. Example: savedAppPath D:\Apps\Host\host.exe
        /// gives D:\Apps\Host, then D:\Apps\Host\Required/Plug-ins/Filters/ if it exists, else
        /// D:\Apps\Host\Plug-ins/Filters/.
        /// </summary>
        public List<string> GetPathesToInstallPlugins(string savedAppPath)
        {
            var pathesToInstallPlugins = new List<string>();

            var pathToInstallPlugins = TryGetPathToInstallPluginsByApplicationPath(savedAppPath);
            if (!string.IsNullOrEmpty(pathToInstallPlugins)) { pathesToInstallPlugins.Add(pathToInstallPlugins); }

            if (pathesToInstallPlugins.Count == 0)
            {
                var pathApplications = GetPsPathesFromRegistry(PsPlugin.TargetApplicationSubKey);
                foreach (var pathApplication in pathApplications)
                {
                    var pathToInstallPlugin = TryGetPathToInstallPluginsByApplicationDirectory(pathApplication);
                    if (!string.IsNullOrEmpty(pathToInstallPlugin)) { pathesToInstallPlugins.Add(pathToInstallPlugin); }
                }
            }

            return pathesToInstallPlugins;
        }

        /// <summary>
        /// Gathers candidates in order: PluginInstalledInnerPath beside the executable at
        /// savedAppPath, each version's PluginPath from the registry, then every subfolder
        /// of the shared folder under Program Files. All of them exist when collected, which
        /// GetPluginsPathesFromLocations relies on because Directory.GetFiles throws on a missing
        /// folder.
        /// </summary>
        public List<string> GetPathesWithInstalledPlugins(string savedAppPath)
        {
            var pathesToFindPlugins = new List<string>();

            var additionalPluginsPath = TryGetInstalledPluginsPathByApplicationDirectory(File.Exists(savedAppPath) ? Path.GetDirectoryName(savedAppPath) : null);
            if (!string.IsNullOrEmpty(additionalPluginsPath)) { pathesToFindPlugins.Add(additionalPluginsPath); }

            var versionSpecificPath = GetVersionSpecificPluginsLocations();
            pathesToFindPlugins.AddRange(versionSpecificPath);

            var sharedPath = GetSharedCreativeCloudPluginsLocations();
            pathesToFindPlugins.AddRange(sharedPath);

            return GetPluginsPathesFromLocations(pathesToFindPlugins);
        }

        /// <summary>
        /// Holds at most one folder, since the registry lookup stops at its first hit; empty when
        /// no listed source application is installed.
        /// </summary>
        public List<string> GetSourcePluginsPathes()
        {
            var pluginsPathes = new List<string>();

           var pathesFromRegistry = GetSourcePluginsPathesFromRegistry();
            pluginsPathes.AddRange(pathesFromRegistry);

            return pluginsPathes;
        }

        public List<string> GetSourcePluginsTitles()
        {
            return new List<string> { PsPlugin.SourceLuminarPluginTitle };
        }

        /// <summary>
        /// Candidates are tried in order: the alias itself, then, for SourceLuminarPluginTitle
        /// only, each name in SourceNameLuminarListPluginApp. The first candidate present in titles
        /// wins, and null means none matched. Example: that alias with titles holding only the
        /// list's second entry returns that entry.
        /// </summary>
        public string GetSourcePluginNameByAlias(string alias, List<string> titles)
        {
            var sourcesNamesWithEvderiaNames = new List<string> { alias };

            switch (alias)
            {
                case PsPlugin.SourceLuminarPluginTitle:
                    {
                        sourcesNamesWithEvderiaNames.AddRange(PsPlugin.SourceNameLuminarListPluginApp);
                        break;
                    }
            }

            foreach (var name in sourcesNamesWithEvderiaNames)
            {
                if (titles.Contains(name)) { return name; }
            }

            return null;
        }

        private void Init()
        {
            InitTargetRegistry();
        }

        private void InitTargetRegistry()
        {
            using (var hkml = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software"))
            using (var policies = hkml?.OpenSubKey("Policies"))
            {
                // Looks under HKLM\Software\TargetManufacter first and falls back to
                // HKLM\Software\Policies\TargetManufacter; any missing key along the way leaves
                // _targetRegistry null.
                using (var manufacturer = hkml?.OpenSubKey(PsPlugin.TargetManufacter) ?? policies?.OpenSubKey(PsPlugin.TargetManufacter))
                {
                    _targetRegistry = manufacturer?.OpenSubKey(PsPlugin.TargetName);
                }
            }
        }

        private string TryGetPathToInstallPluginsByApplicationPath(string pathApplication)
        {
            var pluginPath = string.Empty;
            // Accepts only an existing file, not a folder, and returns an empty string otherwise.
            if (!string.IsNullOrEmpty(pathApplication) && File.Exists(pathApplication))
            {
                var appPath = Path.GetDirectoryName(pathApplication);

                pluginPath = TryGetPathToInstallPluginsByApplicationDirectory(appPath);
            }

            return pluginPath;
        }

        /// <summary>
        /// Returns the first existing of PluginInnerPath and PluginInnerPathOld below
        /// dirApplication, or an empty string; Directory.Exists is false for null, so a null
        /// argument also yields empty.
        /// </summary>
        private string TryGetPathToInstallPluginsByApplicationDirectory(string dirApplication)
        {
            var pluginPath = string.Empty;
            if (Directory.Exists(dirApplication))
            {
                var pathToFind = Path.Combine(dirApplication, PsPlugin.PluginInnerPath);
                if(!Directory.Exists(pathToFind)) { pathToFind = Path.Combine(dirApplication, PsPlugin.PluginInnerPathOld); }

                if (Directory.Exists(pathToFind)) { pluginPath = pathToFind; }
            }

            return pluginPath;
        }

        private string TryGetInstalledPluginsPathByApplicationDirectory(string dirApplication)
        {
            string pathToFind = string.Empty;
            if (Directory.Exists(dirApplication))
            {
                var resultPath = Path.Combine(dirApplication, PsPlugin.PluginInstalledInnerPath);
                if (Directory.Exists(resultPath)) { pathToFind = resultPath; }
            }

            return pathToFind;
        }

        /// <summary>
        /// Each subkey of the host key is read as one installed version, and the default value
        /// (empty value name) of its subkey names a folder, kept only if it exists; empty list when
        /// the host is not registered.
        /// </summary>
        private List<string> GetPsPathesFromRegistry(string subkey)
        {
            var paths = new List<string>();
            if (_targetRegistry != null)
            {
                var versions = _targetRegistry.GetSubKeyNames();
                foreach (var version in versions)
                {
                    using (var versionRegistry = _targetRegistry.OpenSubKey(version))
                    using (var subkeyRegistry = versionRegistry?.OpenSubKey(subkey))
                    {
                        var value = subkeyRegistry?.GetValue(string.Empty)?.ToString();
                        if (!string.IsNullOrEmpty(value) && Directory.Exists(value)) { paths.Add(value); }
                    }
                }
            }

            return paths;
        }

        private List<string> GetSourcePluginsPathesFromRegistry()
        {
            var paths = new List<string>();
            foreach (var pluginAppName in PsPlugin.SourceNameLuminarListPluginApp)
            {
                // Reads ApplicationPath under HKLM\Software\SourceManufacturer\name and strips
                // surrounding quotes so a quoted executable path still parses.
                string applicationPathLine;
                using (var software = Registry.LocalMachine.OpenSubKey("Software"))
                using (var manufacturer = software?.OpenSubKey(PsPlugin.SourceManufacturer))
                using (var application = manufacturer?.OpenSubKey(pluginAppName))
                {
                    applicationPathLine = application?.GetValue("ApplicationPath")?.ToString()?.Trim('"');
                }
                if (!string.IsNullOrEmpty(applicationPathLine))
                {
                    var applicationDirPath = Path.GetDirectoryName(applicationPathLine);
                    if (!string.IsNullOrEmpty(applicationDirPath) && Directory.Exists(applicationDirPath))
                    {
                        // Takes the folder of the first .8bf found anywhere below the application
                        // folder; with no match FirstOrDefault gives null,
                        // Path.GetDirectoryName(null) returns null, and the next check skips it.
                        var pluginsPath = Path.GetDirectoryName(Directory.GetFiles(applicationDirPath, PsPlugin.ExtentionMask, SearchOption.AllDirectories).FirstOrDefault());
                        if (!string.IsNullOrEmpty(pluginsPath) && Directory.Exists(pluginsPath))
                        {
                            paths.Add(pluginsPath);
                            // Stops at the first application with a filter, so list order sets
                            // priority.
                            break;
                        }
                    }
                }
            }

            return paths;
        }

        private List<string> GetPluginsPathesFromLocations(List<string> pluginsAndShortcutsFolders)
        {
            var pathes = new List<string>();
            foreach (var pluginsAndShortcutsFolder in pluginsAndShortcutsFolders)
            {
                // A location counts when any .8bf lies anywhere beneath it, and the location
                // itself, not the subfolder holding the filter, is added.
                if (Directory.GetFiles(pluginsAndShortcutsFolder, PsPlugin.ExtentionMask, SearchOption.AllDirectories).Any()) { pathes.Add(pluginsAndShortcutsFolder); }

                var shortcuts = Directory.GetFiles(pluginsAndShortcutsFolder, PsPlugin.ShortcutExtentionMask, SearchOption.AllDirectories);
                foreach (var shortcut in shortcuts)
                {
                    var shortcutTarget = GetShortcutTargetPath(shortcut);
                    // A shortcut to a folder is used as is, a shortcut to a file is replaced by
                    // that file's folder, and an empty or dangling target gives null.
                    var path = Directory.Exists(shortcutTarget) ? shortcutTarget : File.Exists(shortcutTarget) ? Path.GetDirectoryName(shortcutTarget) : null;

                    // A shortcut target is kept only if a .8bf lies beneath it, and it is added
                    // once even when several shortcuts point there.
                    if (!string.IsNullOrEmpty(path) && Directory.GetFiles(path, PsPlugin.ExtentionMask, SearchOption.AllDirectories).Any())
                    { if (!pathes.Contains(path)) { pathes.Add(path); } }
                }
            }

            return pathes;
        }

        private List<string> GetVersionSpecificPluginsLocations()
        {
            var paths = new List<string>();
            var pluginPathes = GetPsPathesFromRegistry(PsPlugin.TargetPluginSubKey);

            foreach (var path in pluginPathes)
            {
                if (!string.IsNullOrEmpty(path)) { paths.Add(path); }
            }
            
            return paths;
        }

        private List<string> GetSharedCreativeCloudPluginsLocations()
        {
            var paths = new List<string>();
            // Returns each immediate subfolder of ProgramFiles\PluginInstalledInnerPathCc, not
            // that folder itself; empty when it is absent.
            var filesLocalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), PsPlugin.PluginInstalledInnerPathCc);
            if (Directory.Exists(filesLocalPath))
            {
                var dirs = Directory.GetDirectories(filesLocalPath, "*", SearchOption.TopDirectoryOnly);
                foreach (var dir in dirs)
                {
                    paths.Add(dir);
                }
            }

            return paths;
        }

        private string GetShortcutTargetPath(string shortcutPath)
        {
            // Loads the existing .lnk through WshShell.CreateShortcut and reads its TargetPath; a
            // missing file gives an empty string, which the caller treats as no target.
            return File.Exists(shortcutPath) ? ((IWshShortcut) new WshShell().CreateShortcut(shortcutPath)).TargetPath : string.Empty;
        }
    }
}
