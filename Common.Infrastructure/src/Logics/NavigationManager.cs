/*
 * Tracks the current and previous tool view and decides whether a navigation request should be
 * announced. Navigate holds the shared rule, and its callers differ only in how they announce:
 * NavigateToModule publishes NavigationToModuleEvent on the shared aggregator, while
 * WaitNavigateToModule raises the ChangeModule C# event. A None request or ResetNavigation sets a
 * flag that lets the next request through, even for the current view.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Prism.Events;
using Common.Infrastructure.Settings;
using Common.Infrastructure.Events.PanelsVisibility;

namespace Common.Infrastructure.Logics
{
    public class NavigationManager
    {
        private readonly IEventAggregator _eventAggregator;

        // Singleton
        private static NavigationManager _instance;
        private static object syncRoot = new object();

        /// <summary>
        /// Both start at the enum's default value until the first request is accepted.
        /// </summary>
        private NavigationToViewEnum _currentModule;
        private NavigationToViewEnum _previousModule;
        private bool _noneModeOn;
        private bool _isFullscreenMode;

        private NavigationManager()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public static NavigationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new NavigationManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The flag is set after publishing, so the next request is accepted even if it names the
        /// current module.
        /// </summary>
        public void ResetNavigation()
        {
            _eventAggregator.GetEvent<ResetNavigationEvent>().Publish();
            _noneModeOn = true;
        }

        public event Action<NavigationToViewEnum> ChangeModule;

        public void NavigateToModule(NavigationToViewEnum navigationToViewMode)
        {
            if (Navigate(navigationToViewMode))
            {
                _eventAggregator.GetEvent<NavigationToModuleEvent>().Publish(navigationToViewMode);
            }
        }

        public void WaitNavigateToModule(NavigationToViewEnum navigationToViewMode)
        {
            if (Navigate(navigationToViewMode))
            {
                RaiseChangeModule(navigationToViewMode);
            }
        }


        /// <summary>
        /// For example, with current Crop and the flag off, a Crop request returns false and
        /// nothing is announced. A None request sets only the flag, keeping current and previous. A
        /// following Crop request is then accepted and sets both previous and current to Crop.
        /// </summary>
        private bool Navigate(NavigationToViewEnum navigationToViewMode)
        {
            if (_currentModule == navigationToViewMode && !_noneModeOn)
            {
                return false;
            }

            if (navigationToViewMode == NavigationToViewEnum.None)
            {
                _noneModeOn = true;
            }
            else
            {
                _previousModule = _currentModule;
                _currentModule = navigationToViewMode;

                _noneModeOn = false;
            }

            return true;
        }

        private void RaiseChangeModule(NavigationToViewEnum navigationToViewMode)
        {
            ChangeModule?.Invoke(navigationToViewMode);
        }

        /// <summary>
        /// Publishes without Navigate's checks and leaves _previousModule and the None flag
        /// unchanged, so a second call announces the same module again.
        /// </summary>
        public void NavigateToPreviousModule()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Publish(_previousModule);
            _currentModule = _previousModule;                      
        }

        /// <summary>
        /// Only a current view of DodgeBurn or SunRays moves to Move; any other view stays.
        /// </summary>
        public void NavigateAfterDeleteFilter()
        {
            if (_currentModule == NavigationToViewEnum.DodgeBurn ||
                _currentModule == NavigationToViewEnum.SunRays)
            {
                NavigateToModule(NavigationToViewEnum.Move);
            }
        }


        public NavigationToViewEnum GetCurrentModule()
        {
            return _currentModule;
        }

        public NavigationToViewEnum GetPreviousModule()
        {
            return _previousModule;
        }

        /// <summary>
        /// Only stores the flag; setting it publishes nothing.
        /// </summary>
        public void SetFullscreenModeAurora(bool isFullscreen)
        {
            _isFullscreenMode = isFullscreen;
        }

        public bool IsFullscreenModeAurora()
        {
            return _isFullscreenMode;
        }


    }
}
