/*
 * Contract for the shared plug-in manager that runs plug-in mode. It takes the launch arguments,
 * imports the image, exposes the result path and preset id, lists and updates host integrations,
 * and applies extra filter plug-ins to TIFF frames. InstallPluginModel reaches it through
 * PluginManager.Instance.
 */
using System.Collections.Generic;
using Common.Plugin.Plugins;
using System.Windows.Media.Imaging;
using System;

namespace Common.Plugin
{
    public interface IPluginManager
    {
        bool IsPluginMode { get; }
        string ResultPath { get; }
        string PresetUuid { get; }

        event EventHandler<bool> PluginStateChanged;

        void ShowInstallWindow();

        void Initialize(string[] arguments);
        void ImportImage(string fullFilePath);
        IEnumerable<IPlugin> GetPluginCollection();
        bool IsCanCrop();
        void CheckPluginsUpdate();

        List<string> GetExtraPsPluginsPrimary();
        List<string> GetExtraPsPluginsSecondary();
        List<string> GetExtraPsPluginsRecent();
        bool HandleNotInstalledPrimaryPlugin(string pluginTitle);
        BitmapFrame ApplyExtraPsPlugin(BitmapFrame image, string resultPath, string pluginTitle, string pluginPath);
        BitmapFrame GetTiffBitmapFrame(string path);
        void SaveTiffBitmapFrame(BitmapFrame imageTiff, string path);
    }
}
