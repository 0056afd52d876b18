/*
 * Host integrations PluginFactory knows; None has no plug-in class, and GetPlugin returns null for
 * it.
 */
namespace Common.Plugin.Enums
{
    public enum PluginEnum
    {
        None,
        Photoshop,
        Lightroom
    }
}
