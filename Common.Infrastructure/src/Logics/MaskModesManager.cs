/*
 * Remembers which mask-editing view was chosen last and routes mask-mode navigation through
 * NavigationManager, defaulting to Brush before any choice is made. It also forwards
 * luminosity-mask requests as an event on the shared aggregator. The instance is a lazily created
 * singleton.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Prism.Events;

namespace Common.Infrastructure.Logics
{
    public class MaskModesManager
    {
        private readonly IEventAggregator _eventAggregator;

        // Singleton
        private static MaskModesManager _instance;
        private static object syncRoot = new object();

        /// <summary>
        /// Null until NavigateToMode receives one of the three mask views; only those values are
        /// ever stored.
        /// </summary>
        private NavigationToViewEnum? _previusMaskMode;

        private MaskModesManager()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public static MaskModesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MaskModesManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Re-enters the remembered mode, or Brush when none is recorded; NavigationManager may
        /// ignore the call if that view is already current.
        /// </summary>
        public void NavigateToActualMode()
        {
            if (!_previusMaskMode.HasValue)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Brush);

                return;
            }

            NavigationManager.Instance.NavigateToModule(_previusMaskMode.Value);
        }

        /// <summary>
        /// Any value other than Brush, GradientMask or RadialMask is ignored: it neither navigates
        /// nor changes the remembered mode.
        /// </summary>
        public void NavigateToMode(NavigationToViewEnum navigationToViewEnum)
        {
            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.Brush:

                    _previusMaskMode = NavigationToViewEnum.Brush;
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Brush);

                    break;
                case NavigationToViewEnum.GradientMask:

                    _previusMaskMode = NavigationToViewEnum.GradientMask;
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.GradientMask);

                    break;
                case NavigationToViewEnum.RadialMask:

                    _previusMaskMode = NavigationToViewEnum.RadialMask;
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.RadialMask);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only publishes the layout ID; it neither navigates nor changes the remembered mode.
        /// </summary>
        public void SetLuminocityMask(uint layoutId)
        {
            _eventAggregator.GetEvent<CreateLuminosityMaskEvent>().Publish(layoutId);
        }

        /// <summary>
        /// Uses the same Brush fallback as NavigateToActualMode, so the reported mode matches where
        /// that method would go.
        /// </summary>
        public NavigationToViewEnum GetAcualMode()
        {
            if (!_previusMaskMode.HasValue)
            {
                return NavigationToViewEnum.Brush;
            }

            return _previusMaskMode.Value;
        }

    }
}
