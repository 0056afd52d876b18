/*
 * Tells the top menu whether the application runs in plugin mode, reading the flag from the shared
 * plugin manager on every call so later changes are seen.
 */
using Common.Plugin;

namespace Aurora.TopMenu.Models
{
    public class TopMenuModel
    {
        private readonly IPluginManager _pluginManager;

        public TopMenuModel()
        {
            _pluginManager = PluginManager.Instance;
        }

        public bool IsPluginMode()
        {
            return _pluginManager.IsPluginMode;
        }
    }
}
