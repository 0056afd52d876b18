/*
 * Holds the plug-in state of the running program: which host integrations exist, whether the
 * edition allows each, and which host, if any, started the program. PluginManager sets the state
 * once at start; IsPluginMode here and in PluginManager read the same CurrentPlugin.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Plugin.Enums;

namespace Common.Plugin
{
    public class PluginHelper
    {
        private static PluginHelper _instance;
        private static readonly object syncRoot = new object();

        public static PluginHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new PluginHelper();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Every host integration, in the order the install window lists them.
        /// </summary>
        public IEnumerable<PluginEnum> Plugins { get; } = new List<PluginEnum> { PluginEnum.Photoshop, PluginEnum.Lightroom };

        /// <summary>
        /// The host that started the program, or None when it was started on its own.
        /// </summary>
        public PluginEnum CurrentPlugin { get; internal set; } = PluginEnum.None;

        public bool IsPluginMode => CurrentPlugin != PluginEnum.None;

        /// <summary>
        /// True when the host opened the program as its external editor on a file that is to be
        /// written back in place.
        /// </summary>
        public bool IsExternalEditor { get; internal set; }

        private PluginHelper()
        {
        }

        /// <summary>
        /// Each host integration is an edition permission; None is never enabled.
        /// </summary>
        public bool IsPluginEnabled(PluginEnum plugin)
        {
            switch (plugin)
            {
                case PluginEnum.Photoshop: return ApplicationHelper.Instance.IsEnabled(PermissionEnum.PhotoshopPlugin);
                case PluginEnum.Lightroom: return ApplicationHelper.Instance.IsEnabled(PermissionEnum.LightroomPlugin);
                default: return false;
            }
        }
    }
}
