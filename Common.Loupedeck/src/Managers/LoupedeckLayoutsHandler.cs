/*
 * Keeps the console's control layout in step with the active tool. The constructor subscribes to
 * NavigationToModuleEvent, and each navigation is mapped to a LoupedeckLayouts value that goes out
 * through LoupedeckService.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Enums;
using Prism.Events;

namespace Common.Loupedeck.Managers
{
    internal class LoupedeckLayoutsHandler
    {
        private static readonly object syncRoot = new object();
        private static LoupedeckLayoutsHandler _instance;
        public static LoupedeckLayoutsHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LoupedeckLayoutsHandler();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Read from the shared container on every access, not cached.
        /// </summary>
        private IEventAggregator _eventAggregator => EventContainer.EventInstance.EventAggregator;

        private LoupedeckLayoutsHandler()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnModuleChanged);
        }

        /// <summary>
        /// Calling Start only touches Instance, which runs the constructor and its subscription;
        /// until then navigation sends no layout.
        /// </summary>
        public void Start()
        {
        }
        private void OnModuleChanged(NavigationToViewEnum mode)
        {
            switch (mode)
            {
                case NavigationToViewEnum.Brush:
                    SetLoupedeckLayout(LoupedeckLayouts.Brush);
                    break;
                case NavigationToViewEnum.GradientMask:
                    SetLoupedeckLayout(LoupedeckLayouts.Gradient);
                    break;
                case NavigationToViewEnum.RadialMask:
                    SetLoupedeckLayout(LoupedeckLayouts.Radial);
                    break;
                case NavigationToViewEnum.Crop:
                    SetLoupedeckLayout(LoupedeckLayouts.Crop);
                    break;
                // Any view other than the four tools returns the console to the Main layout.
                default:
                    SetLoupedeckLayout(LoupedeckLayouts.Main);
                    break;
            }
        }
        /// <summary>
        /// Sends even when the layout is unchanged; the message is dropped in
        /// LoupedeckHost.SendMessage when no console is connected.
        /// </summary>
        private void SetLoupedeckLayout(LoupedeckLayouts mode)
        {
            var data = new LoupedeckLayoutData { mode = mode };
            LoupedeckService.Instance.ChangeLoupedeckLayout(data);
        }
    }
}
