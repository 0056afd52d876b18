/*
 * The first host integration: the program's .8bf filter, shipped in PluginData beside the
 * executable, is copied into the host's filter folders, and the filter starts the program with
 * "photoshop", the result path and the image. The host keeps the image size, so cropping is off.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Plugin.Constants;
using Common.Plugin.Enums;
using Common.Plugin.Models;

namespace Common.Plugin.Plugins
{
    internal class PhotoshopPlugin : PluginBase
    {
        private readonly PhotoshopPluginModel _model = new PhotoshopPluginModel();

        public override PluginEnum Id => PluginEnum.Photoshop;
        protected override string IdArgument => Attributes.PhotoshopIdArgument;

        private static IEnumerable<string> SourceFilters => GetFiles(Path.Combine(ProgramFolder, "PluginData"), PsPlugin.ExtentionMask);

        public PhotoshopPlugin()
        {
            DisplayName = PsPlugin.TargetName;
            IsCanCrop = false;
        }

        public override bool IsHostAppRegistered()
        {
            return _model.IsHostAppRegistered();
        }

        public override bool CanInstall()
        {
            return SourceFilters.Any() && _model.GetPathesToInstallPlugins(ApplicationPath).Any();
        }

        public override bool IsInstalled()
        {
            return GetSourcesAndTargets().Any() && GetSourcesAndTargets().All(p => File.Exists(p.Value));
        }

        public override bool CanUpdate()
        {
            return IsInstalled() && IsAnyNewer(GetSourcesAndTargets());
        }

        public override void Install()
        {
            foreach (var pair in GetSourcesAndTargets())
            {
                File.Copy(pair.Key, pair.Value, true);
            }
        }

        public override void Uninstall()
        {
            foreach (var pair in GetSourcesAndTargets().Where(p => File.Exists(p.Value)))
            {
                File.Delete(pair.Value);
            }
        }

        /// <summary>
        /// Each shipped filter paired with its place in each of the host's filter folders.
        /// </summary>
        private List<KeyValuePair<string, string>> GetSourcesAndTargets()
        {
            return _model.GetPathesToInstallPlugins(ApplicationPath)
                .SelectMany(folder => SourceFilters.Select(s => new KeyValuePair<string, string>(s, Path.Combine(folder, Path.GetFileName(s)))))
                .ToList();
        }
    }
}
