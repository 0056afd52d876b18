/*
 * Constants for the second host integration: command-line switch names, angle-bracket placeholder
 * tokens, and file and folder names for its plug-in scripts, presets and result files.
 */
namespace Common.Plugin.Constants
{
    internal static class Attributes
    {
        internal const string PhotoshopIdArgument = "photoshop";
        internal const string LightroomIdArgument = "lightroom";
        internal const string LightroomProcessName = "Lightroom";
        internal const string Preset = "-preset";
        internal const string ResultPath = "-MPResPath";
        internal const string PresetId = "-MPPresetID";
        internal const string PathContainer = "-MPImportResPath";
    }

    internal static class Masks
    {
        internal const string AppName = "<appName>";
        internal const string PluginPath = "<pluginPath>";
        internal const string SpacelessAppName = "<spacelessAppName>";
        internal const string Guid = "<GUID>";
    }

    internal static class Pathes
    {
        internal const string PresetXml = "presets.xml";
        /// <summary>
        /// A string.Format template whose single slot takes a name.
        /// </summary>
        internal const string PluginTarget = "{0}Export.lrplugin";
        internal const string PluginSource = "PluginData/PluginScripts";
        internal const string ExternalEditorsSource = "PluginData/ExternalEditorsPresets";
        /// <summary>
        /// Modules and ExternalEditorsTarget begin with a slash, so Path.Combine(base, value) would
        /// return the value alone; append them to a base path as text.
        /// </summary>
        internal const string Modules = "/Adobe/Lightroom/Modules/";
        internal const string ExternalEditorsTarget = "/Adobe/Lightroom/External Editor Presets/";
        /// <summary>
        /// Two-slot template: string.Format with "a" and "b" gives a_b-edit.
        /// </summary>
        internal const string ResultFileTemplate = "{0}_{1}-edit";
    }
}
