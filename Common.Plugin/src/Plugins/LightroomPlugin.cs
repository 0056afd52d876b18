/*
 * The second host integration. Installing writes the program's plug-in scripts into the host's
 * Modules folder and its external-editor presets beside the host's own, with the masks in them
 * replaced by this program's name, path and a new identifier. The host starts the program either
 * through the plug-in ("lightroom" and its switches) or as an external editor on one file, which is
 * then written back in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Infrastructure.Logics;
using Common.Plugin.Constants;
using Common.Plugin.Enums;
using Common.Plugin.Helpers;

namespace Common.Plugin.Plugins
{
    internal class LightroomPlugin : PluginBase
    {
        public override PluginEnum Id => PluginEnum.Lightroom;
        protected override string IdArgument => Attributes.LightroomIdArgument;

        public bool IsExternalEditor { get; private set; }

        private static string AppData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static string SpacelessAppName => ApplicationHelper.Instance.AppName.Replace(" ", string.Empty);
        private static string ScriptsSource => Path.Combine(ProgramFolder, Pathes.PluginSource);
        private static string PresetsSource => Path.Combine(ProgramFolder, Pathes.ExternalEditorsSource);
        private static string PluginFolder => AppData + Pathes.Modules + string.Format(Pathes.PluginTarget, SpacelessAppName);
        private static string PresetsFolder => AppData + Pathes.ExternalEditorsTarget;

        public LightroomPlugin()
        {
            DisplayName = Attributes.LightroomProcessName;
            IsCanCrop = true;
        }

        /// <summary>
        /// Without the plug-in switch, one existing file opened while the host runs means the host
        /// called the program as its external editor.
        /// </summary>
        public override bool Initialize(IEnumerable<string> arguments)
        {
            var args = arguments.ToList();
            if (base.Initialize(args))
            {
                return true;
            }

            IsExternalEditor = args.Count == 1 && File.Exists(args[0]) && Process.GetProcessesByName(Attributes.LightroomProcessName).Any();
            return IsExternalEditor;
        }

        /// <summary>
        /// The external editor writes back in place, so it has no result path of its own; the
        /// plug-in takes the host's, or else name_app-edit.tif beside the first image.
        /// </summary>
        public override string GetResultPath(List<string> args)
        {
            var resultPath = base.GetResultPath(args);
            var image = args.FirstOrDefault(File.Exists);
            if (IsExternalEditor || !string.IsNullOrEmpty(resultPath) || image == null)
            {
                return resultPath;
            }

            var name = string.Format(Pathes.ResultFileTemplate, Path.GetFileNameWithoutExtension(image), SpacelessAppName);
            return Path.Combine(Path.GetDirectoryName(image), name + ".tif");
        }

        public override bool IsHostAppRegistered()
        {
            return Directory.Exists(Path.GetDirectoryName((AppData + Pathes.Modules).TrimEnd('/')));
        }

        public override bool CanInstall()
        {
            return IsHostAppRegistered() && GetFiles(ScriptsSource).Any();
        }

        public override bool IsInstalled()
        {
            return Directory.Exists(PluginFolder);
        }

        public override bool CanUpdate()
        {
            return IsInstalled() && IsAnyNewer(GetSourcesAndTargets());
        }

        public override void Install()
        {
            var masks = new Dictionary<string, string>
            {
                { Masks.AppName, ApplicationHelper.Instance.AppName },
                { Masks.SpacelessAppName, SpacelessAppName },
                { Masks.PluginPath, Assembly.GetEntryAssembly().Location },
                { Masks.Guid, Guid.NewGuid().ToString() }
            };

            foreach (var pair in GetSourcesAndTargets())
            {
                CopyWithMasks(pair.Key, pair.Value, masks);
            }
        }

        public override void Uninstall()
        {
            if (Directory.Exists(PluginFolder))
            {
                Directory.Delete(PluginFolder, true);
            }

            foreach (var preset in GetFiles(PresetsSource))
            {
                var target = ExternalEditorPresetsHelper.AddPrefixToTargetPresetFile(PresetsFolder + Path.GetFileName(preset));
                if (File.Exists(target))
                {
                    File.Delete(target);
                }
            }
        }

        /// <summary>
        /// Scripts keep their place below the plug-in folder; presets get the program's prefix.
        /// </summary>
        private List<KeyValuePair<string, string>> GetSourcesAndTargets()
        {
            var scripts = GetFiles(ScriptsSource).Select(s => new KeyValuePair<string, string>(s, Path.Combine(PluginFolder, s.Substring(ScriptsSource.Length).TrimStart('\\', '/'))));
            var presets = GetFiles(PresetsSource).Select(s => new KeyValuePair<string, string>(s, PresetsFolder + ExternalEditorPresetsHelper.GetFileNameWithPrefix(s)));
            return scripts.Concat(presets).ToList();
        }
    }
}
