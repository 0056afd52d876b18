/*
 * Contract each host integration implements: Id links it to PluginEnum, and the methods cover
 * install state, install and uninstall, launch arguments, image import and the result path.
 * PluginFactory creates these objects and InstallPluginModel lists them.
 */
using System.Collections.Generic;
using Common.Plugin.Enums;

namespace Common.Plugin.Plugins
{
    public interface IPlugin
    {
        PluginEnum Id { get; }
        bool IsCanCrop { get; set; }
        string DisplayName { get; set; }

        bool CanInstall();
        bool CanUpdate();
        bool Initialize(IEnumerable<string> arguments);
        bool IsInstalled();
        void Install();
        void Uninstall();
        bool IsHostAppRegistered();
        void ImportImage(string fullFilePath);
        string GetResultPath(List<string> args);
        void SetApplicationPath(string fileName);
    }
}
