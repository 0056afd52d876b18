/*
 * Supplies the install view with host integrations from the shared plug-in manager, taken from
 * PluginManager.Instance at construction.
 */
using System.Collections.Generic;
using Common.Plugin.Plugins;
using Common.Plugin.Enums;

namespace Common.Plugin.Models
{
    internal class InstallPluginModel
    {
        private IPluginManager _pluginManager;

        internal InstallPluginModel()
        {
            Init();
        }

        private void Init()
        {
            _pluginManager = PluginManager.Instance;
        }

        /// <summary>
        /// Asks the manager on every call rather than caching the collection.
        /// </summary>
        internal IEnumerable<IPlugin> GetPlugins()
        {
            return _pluginManager.GetPluginCollection();
        }
    }
}
