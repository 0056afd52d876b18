/*
 * Keeps the presets and right panels shown or hidden in step with navigation and the user's toggle
 * commands. Every change goes through the two Set methods, which update the field, optionally save
 * the choice to CommonSettings, publish the panel's own event and then the combined event.
 * Navigating to views that need the whole canvas hides both panels without saving, so the saved
 * preferences bring them back on the next ordinary view. Edition permissions decide whether the
 * right panel may appear and whether the presets panel may be hidden. The layers, histogram and
 * image-info toggles each flip their own flag, shown at start as the menu's captions are, and
 * announce it through their event.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Settings;
using Common.Infrastructure.Settings.Controls;
using Prism.Events;
using System;
using System.Linq.Expressions;
using System.Windows;

namespace Common.Infrastructure.Logics
{
    public class PanelsVisibilityManager
    {
        private readonly IEventAggregator _eventAggregator;

        private bool _visiblePresetsPanel;
        private bool _visibleRightPanel;
        private bool _visibleLayersPanel = true;
        private bool _visibleHistogram = true;
        private bool _visibleImageInfo = true;

        private bool _isTabKeyEnable;

        /// <summary>
        /// This is not a singleton: each construction subscribes again and rebinds the three panel
        /// commands to this instance's handlers, replacing any handler bound before.
        /// </summary>
        public PanelsVisibilityManager()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;


            Init();
        }

        #region Private Methods

        private void Init()
        {
            // UIThread makes the handlers run on the UI thread. False keeps only a weak reference
            // to this instance, so something else must hold it for events to keep arriving.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEventChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<ResetNavigationEvent>().Subscribe(OnResetNavigation, ThreadOption.UIThread, false);



            var commonCommandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            commonCommandMediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.ActionExecute = PanelsVisibilityChange;
            commonCommandMediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.ActionExecute = RightPanelVisibilityChange;
            commonCommandMediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.ActionExecute = PresetsPanelVisibilityChange;
            commonCommandMediatorContainer.PanelsVisibilityCommands.LayersPanelVisibilityChange.ActionExecute = () => _eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Publish(_visibleLayersPanel = !_visibleLayersPanel);
            commonCommandMediatorContainer.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.ActionExecute = () => _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Publish(_visibleHistogram = !_visibleHistogram);
            commonCommandMediatorContainer.PanelsVisibilityCommands.ImageInfoVisibilityChange.ActionExecute = () => _eventAggregator.GetEvent<ImageInfoVisibilityChangedEvent>().Publish(_visibleImageInfo = !_visibleImageInfo);

        }
        /// <summary>
        /// If both panels are visible, both are hidden; if either is hidden, both are shown. The
        /// choice is saved to settings.
        /// </summary>
        private void PanelsVisibilityChange()
        {
            if (_visiblePresetsPanel && _visibleRightPanel)
            {
                SetVisiblePresetsPanel(false);
                SetVisibleRightPanel(false);
            }
            else
            {
                SetVisiblePresetsPanel(true);
                SetVisibleRightPanel(true);
            }
        }

        /// <summary>
        /// Hiding is always allowed, but showing needs ShowRightPanel, so on an edition that denies
        /// it the toggle does nothing while the panel is hidden.
        /// </summary>
        private void RightPanelVisibilityChange()
        {
            if (_visibleRightPanel)
            {
                SetVisibleRightPanel(false);
            }
            else
            {
                if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel))
                {
                    SetVisibleRightPanel(true);
                }
            }
        }

        /// <summary>
        /// Without HidePresetsList, the else branch runs even when the panel is visible and
        /// republishes true, so this command can never hide the panel.
        /// </summary>
        private void PresetsPanelVisibilityChange()
        {
            if (_visiblePresetsPanel && ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList))
            {
                SetVisiblePresetsPanel(false);
            }
            else
            {
                SetVisiblePresetsPanel(true);

            }
        }
        private void OnResetNavigation()
        {
            HidePanels();
        }

        /// <summary>
        /// Saving is turned off so the stored preferences survive and can restore the panels later.
        /// </summary>
        private void HidePanels()
        {
            SetVisiblePresetsPanel(visibilityValue: false, saveToSettings: false);
            SetVisibleRightPanel(visibilityValue: false, saveToSettings: false);

            _isTabKeyEnable = false;
        }

        /// <summary>
        /// Restoring only ever shows panels: a saved false leaves the panel as it was, and the
        /// right panel also needs ShowRightPanel.
        /// </summary>
        private void OnNavigationToModuleEventChanged(NavigationToViewEnum view)
        {
            switch (view)
            {
                case NavigationToViewEnum.None:
                case NavigationToViewEnum.Tutorial:
                case NavigationToViewEnum.Login:
                case NavigationToViewEnum.LoadImage:
                case NavigationToViewEnum.Transform:
                case NavigationToViewEnum.Clone:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.Denoise:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.HDRSelectDialog:
                    HidePanels();
                    break;
                default:

                    if (CommonSettings.Instance.VisibilitySettings.PresetsPanelVisibility)
                    {
                        SetVisiblePresetsPanel(visibilityValue: true, saveToSettings: false);
                    }

                    if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel) 
                        && CommonSettings.Instance.VisibilitySettings.RightPanelVisibility)
                    {
                        SetVisibleRightPanel(visibilityValue: true, saveToSettings: false);
                    }

                    // True only when the edition grants both ShowRightPanel and HidePresetsList.
                    _isTabKeyEnable = ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel) &&
                       ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList);

                    break;

            }
        }


        /// <summary>
        /// The field is set before publishing so the combined event sees the new state; both events
        /// are published even when the value did not change.
        /// </summary>
        private void SetVisibleRightPanel(bool visibilityValue, bool saveToSettings = true)
        {
            _visibleRightPanel = visibilityValue;

            if (saveToSettings)
            {
                CommonSettings.Instance.VisibilitySettings.RightPanelVisibility = visibilityValue;
            }

            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Publish(visibilityValue);
            RaiseAllPanelsVisibilityChangedEvent();
        }

        private void SetVisiblePresetsPanel(bool visibilityValue, bool saveToSettings = true)
        {
            _visiblePresetsPanel = visibilityValue;

            if (saveToSettings)
            {
                CommonSettings.Instance.VisibilitySettings.PresetsPanelVisibility = visibilityValue;
            }
            
            _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Publish(visibilityValue);
            RaiseAllPanelsVisibilityChangedEvent();

        }

        /// <summary>
        /// Published after each single-panel change. For example, starting with both panels hidden,
        /// PanelsVisibilityChange first shows presets and publishes false because the right panel
        /// is still hidden, then shows the right panel and publishes true.
        /// </summary>
        private void RaiseAllPanelsVisibilityChangedEvent()
        {
            if (_visiblePresetsPanel && _visibleRightPanel)
            {
                _eventAggregator.GetEvent<PanelsVisibilityChanged>().Publish(true);
            }
            else
            {
                _eventAggregator.GetEvent<PanelsVisibilityChanged>().Publish(false);
            }
        }
        #endregion

    }
}
