/*
 * Host integrations PluginFactory knows; None has no plug-in class, and GetPlugin returns null for
 * it. PluginPs is the name the rotate command gives the first host.
 */
namespace Common.Plugin.Enums
{
    public enum PluginEnum
    {
        None,
        Photoshop,
        Lightroom,
        PluginPs = Photoshop
    }
}
