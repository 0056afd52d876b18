/*
 * What both host integrations share: the plug-in mode switch on the command line, the result
 * path and import container the host names there, the saved host application path, and copying
 * the program's install files into the host's folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Plugin.Constants;
using Common.Plugin.Enums;

namespace Common.Plugin.Plugins
{
    internal abstract class PluginBase : IPlugin
    {
        /// <summary>
        /// File the host named with -MPImportResPath; it reads the result path from it.
        /// </summary>
        private string _importPathContainer;

        /// <summary>
        /// The host executable the user pointed to, used where the registry knows no host.
        /// </summary>
        internal string ApplicationPath { get; private set; }

        /// <summary>
        /// The program's own install files for the hosts sit beside its executable.
        /// </summary>
        protected static string ProgramFolder => AppDomain.CurrentDomain.BaseDirectory;

        public abstract PluginEnum Id { get; }
        public bool IsCanCrop { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// The first command-line word by which the host starts the program in plug-in mode.
        /// </summary>
        protected abstract string IdArgument { get; }

        public abstract bool CanInstall();
        public abstract bool CanUpdate();
        public abstract bool IsInstalled();
        public abstract void Install();
        public abstract void Uninstall();
        public abstract bool IsHostAppRegistered();

        public virtual bool Initialize(IEnumerable<string> arguments)
        {
            var args = arguments.ToList();
            if (!args.Any(a => string.Equals(a, IdArgument, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            _importPathContainer = GetArgumentValue(args, Attributes.PathContainer);
            return true;
        }

        /// <summary>
        /// Hands the exported file back to the host through the container file it named; a host
        /// that named none reads the result path it gave instead.
        /// </summary>
        public void ImportImage(string fullFilePath)
        {
            if (!string.IsNullOrEmpty(_importPathContainer))
            {
                File.WriteAllText(_importPathContainer, fullFilePath);
            }
        }

        public virtual string GetResultPath(List<string> args)
        {
            return GetArgumentValue(args, Attributes.ResultPath);
        }

        public void SetApplicationPath(string fileName)
        {
            ApplicationPath = fileName;
        }

        /// <summary>
        /// The word after the switch name, or an empty string when the switch is absent or last.
        /// </summary>
        internal static string GetArgumentValue(List<string> args, string name)
        {
            var index = args.IndexOf(name);
            return index >= 0 && index + 1 < args.Count ? args[index + 1] : string.Empty;
        }

        /// <summary>
        /// The host's images: the existing files among the words that are not the value of one of
        /// the -MP switches.
        /// </summary>
        internal static string[] GetImagePaths(List<string> args)
        {
            var switches = new[] { Attributes.ResultPath, Attributes.PresetId, Attributes.PathContainer };
            return args.Where((a, i) => File.Exists(a) && (i == 0 || !switches.Contains(args[i - 1]))).ToArray();
        }

        protected static IEnumerable<string> GetFiles(string folder, string mask = "*")
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, mask, SearchOption.AllDirectories) : new string[0];
        }

        /// <summary>
        /// Copies a text file with each mask replaced by its value.
        /// </summary>
        protected static void CopyWithMasks(string source, string target, IDictionary<string, string> masks)
        {
            var text = masks.Aggregate(File.ReadAllText(source), (current, mask) => current.Replace(mask.Key, mask.Value));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllText(target, text);
        }

        /// <summary>
        /// True when a target is missing or older than its source.
        /// </summary>
        protected static bool IsAnyNewer(IEnumerable<KeyValuePair<string, string>> sourcesAndTargets)
        {
            return sourcesAndTargets.Any(p => !File.Exists(p.Value) || File.GetLastWriteTimeUtc(p.Key) > File.GetLastWriteTimeUtc(p.Value));
        }
    }
}
