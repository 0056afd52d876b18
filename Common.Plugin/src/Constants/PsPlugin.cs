/*
 * Fixed names the host plug-in lookups use: registry key names for the host and the source
 * applications, display titles, folders relative to an install or Program Files folder, and .8bf
 * and .lnk search patterns.
 */
using System.Collections.Generic;

namespace Common.Plugin.Constants
{
    public static class PsPlugin
    {
        internal const string SourceManufacturer = "Evderia";
        internal const string SourceNameAuroraPluginApp = "Aurora HDR 2019";
        internal const string SourceNamePhotolemur3PluginApp = "Photolemur 3";
        /// <summary>
        /// Order matters: GetSourcePluginsPathesFromRegistry stops at the first entry with an
        /// installed filter, and GetSourcePluginNameByAlias tries entries in this order after the
        /// alias.
        /// </summary>
        internal static readonly List<string> SourceNameLuminarListPluginApp = new List<string> { "Luminar 4", "Luminar 3", "Luminar Flex", "Luminar 2018" };
        
        internal const string SourceNameSubKey = "ApplicationPath";

        internal const string SourceAuroraPluginTitle = "Aurora HDR 2019";
        internal const string SourceLuminarPluginTitle = "Luminar";
        internal const string SourcePhotolemur3PluginTitle = "Photolemur 3";

        internal const string TargetManufacter = "Adobe";
        internal const string TargetName = "Photoshop";

        internal const string TargetApplicationSubKey = "ApplicationPath";
        internal const string TargetPluginSubKey = "PluginPath";

        /// <summary>
        /// Combined with an application folder; PluginInnerPathOld is tried only when this folder
        /// does not exist.
        /// </summary>
        internal const string PluginInnerPath = "Required/Plug-ins/Filters/";
        internal const string PluginInnerPathOld = "Plug-ins/Filters/";
        internal const string PluginInstalledInnerPath = "Plug-ins";
        internal const string PluginInstalledInnerPathCc = "Common Files/Adobe/Plug-Ins/";

        internal const string ShortcutExtentionMask = "*.lnk";
        /// <summary>
        /// ExtentionMask is a Directory.GetFiles search pattern, while Extention is the bare
        /// extension.
        /// </summary>
        internal const string ExtentionMask = "*.8bf";
        public const string Extention = ".8bf";
    }
}
