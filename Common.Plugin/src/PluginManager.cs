/*
 * The shared plug-in manager. At start it reads the command line: a host integration that
 * recognises it puts the program in plug-in mode (kept in PluginHelper, the one place the mode
 * lives), gives the result path, the preset to apply and the host's images. It lists the host
 * integrations for the install window, hands the exported image back to the host, and finds and
 * runs the host's extra .8bf filters on TIFF frames for the Plugins menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Logics;
using Common.Plugin.Constants;
using Common.Plugin.Enums;
using Common.Plugin.Factories;
using Common.Plugin.Helpers;
using Common.Plugin.Models;
using Common.Plugin.Plugins;
using Common.Plugin.Views;

namespace Common.Plugin
{
    public class PluginManager : IPluginManager
    {
        private const int RecentPluginsCount = 5;

        private static PluginManager _instance;
        private static readonly object syncRoot = new object();

        private List<IPlugin> _plugins;
        private IPlugin _currentPlugin;
        private PhotoshopPluginModel _photoshopPluginModel;
        private readonly LimitedUniqueList<string> _recentPlugins = new LimitedUniqueList<string>(RecentPluginsCount);
        /// <summary>
        /// Filter paths by the title the menu shows, filled as filters are found or opened.
        /// </summary>
        private readonly Dictionary<string, string> _extraPluginPaths = new Dictionary<string, string>();

        public static PluginManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new PluginManager();
                        }
                    }
                }

                return _instance;
            }
        }

        public bool IsPluginMode => PluginHelper.Instance.IsPluginMode;
        public string ResultPath { get; private set; } = string.Empty;
        public string PresetUuid { get; private set; } = string.Empty;
        /// <summary>
        /// The host's images named on the command line, which the start opens in plug-in mode.
        /// </summary>
        public string[] ImagePaths { get; private set; } = new string[0];

        public event EventHandler<bool> PluginStateChanged;

        private PhotoshopPluginModel PhotoshopModel => _photoshopPluginModel ?? (_photoshopPluginModel = new PhotoshopPluginModel());

        /// <summary>
        /// The saved host application path rides on the host integration object, kept for the
        /// life of the process.
        /// </summary>
        private string PhotoshopApplicationPath => GetPluginCollection().OfType<PluginBase>().FirstOrDefault(p => p.Id == PluginEnum.Photoshop)?.ApplicationPath;

        private PluginManager()
        {
        }

        public void Initialize(string[] arguments)
        {
            var args = (arguments ?? new string[0]).ToList();
            _currentPlugin = GetPluginCollection().FirstOrDefault(p => p.Initialize(args));

            if (_currentPlugin != null)
            {
                ResultPath = _currentPlugin.GetResultPath(args);
                PresetUuid = PluginBase.GetArgumentValue(args, Attributes.PresetId);
                ImagePaths = PluginBase.GetImagePaths(args);
            }

            PluginHelper.Instance.CurrentPlugin = _currentPlugin?.Id ?? PluginEnum.None;
            PluginHelper.Instance.IsExternalEditor = (_currentPlugin as LightroomPlugin)?.IsExternalEditor ?? false;
            PluginStateChanged?.Invoke(this, IsPluginMode);
        }

        public void ShowInstallWindow()
        {
            new InstallPluginView { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        public void ImportImage(string fullFilePath)
        {
            _currentPlugin?.ImportImage(fullFilePath);
        }

        public IEnumerable<IPlugin> GetPluginCollection()
        {
            return _plugins ?? (_plugins = PluginFactory.Generate().Where(p => p != null).ToList());
        }

        public bool IsCanCrop()
        {
            return _currentPlugin?.IsCanCrop ?? true;
        }

        /// <summary>
        /// Brings installed host integrations up to the files shipped with this version.
        /// </summary>
        public void CheckPluginsUpdate()
        {
            foreach (var plugin in GetPluginCollection().Where(p => p.CanUpdate()))
            {
                plugin.Install();
            }
        }

        /// <summary>
        /// The source applications' own filters, listed whether or not they are installed.
        /// </summary>
        public List<string> GetExtraPsPluginsPrimary()
        {
            return PhotoshopModel.GetSourcePluginsTitles();
        }

        /// <summary>
        /// Every .8bf filter in the host's filter folders, by file name.
        /// </summary>
        public List<string> GetExtraPsPluginsSecondary()
        {
            var titles = new LimitedUniqueList<string>();
            foreach (var folder in PhotoshopModel.GetPathesWithInstalledPlugins(PhotoshopApplicationPath))
            {
                foreach (var file in Directory.GetFiles(folder, PsPlugin.ExtentionMask, SearchOption.AllDirectories))
                {
                    var title = Path.GetFileNameWithoutExtension(file);
                    _extraPluginPaths[title] = file;
                    titles.Add(title);
                }
            }

            return titles;
        }

        public List<string> GetExtraPsPluginsRecent()
        {
            return new List<string>(_recentPlugins);
        }

        /// <summary>
        /// A source application's filter that is not installed sends the user to where it can be
        /// had and ends the run; any other title goes on.
        /// </summary>
        public bool HandleNotInstalledPrimaryPlugin(string pluginTitle)
        {
            if (!GetExtraPsPluginsPrimary().Contains(pluginTitle) || PhotoshopModel.GetSourcePluginsPathes().Any())
            {
                return false;
            }

            switch (pluginTitle)
            {
                case PsPlugin.SourceAuroraPluginTitle:
                    UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlBuyAuroraFromPlugin);
                    break;
                case PsPlugin.SourcePhotolemur3PluginTitle:
                    UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlBuyPhotolemur3FromPlugin);
                    break;
                default:
                    UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlBuyLuminarFromPlugin);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Runs the filter named by path, or else by title, on the frame; null when there is no
        /// frame or the filter cannot be found. A filter that runs goes to the top of the recent
        /// list.
        /// </summary>
        public BitmapFrame ApplyExtraPsPlugin(BitmapFrame image, string resultPath, string pluginTitle, string pluginPath)
        {
            var filterPath = string.IsNullOrEmpty(pluginPath) ? GetExtraPsPluginPath(pluginTitle) : pluginPath;
            if (image == null || string.IsNullOrEmpty(filterPath) || !File.Exists(filterPath))
            {
                return null;
            }

            var title = string.IsNullOrEmpty(pluginTitle) ? Path.GetFileNameWithoutExtension(filterPath) : pluginTitle;
            _extraPluginPaths[title] = filterPath;
            _recentPlugins.Add(title);

            return PsFilterHost.Apply(image, resultPath, filterPath);
        }

        public BitmapFrame GetTiffBitmapFrame(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            using (var stream = File.OpenRead(path))
            {
                return new TiffBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames.FirstOrDefault();
            }
        }

        public void SaveTiffBitmapFrame(BitmapFrame imageTiff, string path)
        {
            var encoder = new TiffBitmapEncoder();
            encoder.Frames.Add(imageTiff);
            using (var stream = File.Create(path))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// A source application's filter is the first .8bf in its folder; any other title is one
        /// found in the host's folders or opened before.
        /// </summary>
        private string GetExtraPsPluginPath(string pluginTitle)
        {
            if (GetExtraPsPluginsPrimary().Contains(pluginTitle))
            {
                var folder = PhotoshopModel.GetSourcePluginsPathes().FirstOrDefault();
                return folder == null ? null : Directory.GetFiles(folder, PsPlugin.ExtentionMask).FirstOrDefault();
            }

            if (!_extraPluginPaths.ContainsKey(pluginTitle))
            {
                GetExtraPsPluginsSecondary();
            }

            return _extraPluginPaths.TryGetValue(pluginTitle, out var path) ? path : null;
        }
    }
}
