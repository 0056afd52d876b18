/*
 * Creates one new plug-in object for each host integration PluginHelper lists and reports as
 * enabled, in PluginHelper's order.
 */
using Common.Plugin.Plugins;
using System.Collections.Generic;
using System.Linq;
using Common.Plugin.Enums;

namespace Common.Plugin.Factories
{
    internal static class PluginFactory
    {
        internal static IEnumerable<IPlugin> Generate()
        {
            // ToList runs the query once, so each Generate call creates fresh instances.
            return PluginHelper.Instance.Plugins.Where(PluginHelper.Instance.IsPluginEnabled).Select(GetPlugin).ToList();
        }

        private static IPlugin GetPlugin(PluginEnum plugin)
        {
            switch (plugin)
            {
                case PluginEnum.Photoshop: return new PhotoshopPlugin();
                case PluginEnum.Lightroom: return new LightroomPlugin();
                // None and any other unlisted value give null.
                default: return null;
            }
        }
    }
}
