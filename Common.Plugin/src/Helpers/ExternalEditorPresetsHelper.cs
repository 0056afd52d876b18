/*
 * Builds preset file names prefixed with the running application's name and an underscore; the
 * name is read from ApplicationHelper on each call.
 */
using Common.Infrastructure.Logics;
using System.IO;

namespace Common.Plugin.Helpers
{
    internal static class ExternalEditorPresetsHelper
    {
        private static string _prefix { get { return ApplicationHelper.Instance.AppName; } }
        private const string NameWithPrefixTemplate = "{0}_{1}";

        
        public static string AddPrefixToTargetPresetFile(string targetFilePath)
        {
            var name = Path.GetFileNameWithoutExtension(targetFilePath);
            // With AppName "App", C:\p\Warm.xml becomes C:\p\App_Warm.xml.
            return Path.Combine(Path.GetDirectoryName(targetFilePath), string.Format(NameWithPrefixTemplate, _prefix, name) + Path.GetExtension(targetFilePath));
        }

        public static string GetFileNameWithPrefix(string sourceFilePath)
        {
            var presetFolderName = Path.GetFileName(sourceFilePath);
            // Keeps the extension and drops the folder: D:\src\Warm.xml gives App_Warm.xml.
            return string.Format(NameWithPrefixTemplate, _prefix, presetFolderName);
        }
    }
}
