/*
 * Decides which toolbar commands are enabled and which toggles are shown or checked, and calls the
 * matching delegate whenever an answer may have changed. The rules follow the current module: the
 * editing views (PhotoTransform to Photos, the editor among them) allow everything, the tool modes
 * over the image allow zoom, compare and history, and the screens without an image (the open
 * screen, a document still loading) allow only Open. A tool may switch zoom, compare or quick
 * compare on or off for itself through the TopToolbarEnabledEvents until the next navigation. In
 * plug-in mode Open and Share give way to the plug-in's Cancel and Apply; the mode is read from
 * PluginHelper, where PluginManager keeps it, and the plug-in answers are given again at every
 * navigation, the start's first one coming after PluginManager has read the command line.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Plugin;
using Prism.Events;

namespace Aurora.TopToolbar.Models
{
    public class TopToolbarEnabledModel
    {
        #region Fields

        /// <summary>
        /// The modes the editor opens over the image, and the editor's panels that keep the image
        /// in view.
        /// </summary>
        private static readonly HashSet<NavigationToViewEnum> _imageModes = new HashSet<NavigationToViewEnum>
        {
            NavigationToViewEnum.Move, NavigationToViewEnum.Brush, NavigationToViewEnum.GradientMask,
            NavigationToViewEnum.RadialMask, NavigationToViewEnum.Transform, NavigationToViewEnum.Clone,
            NavigationToViewEnum.Erase, NavigationToViewEnum.Denoise, NavigationToViewEnum.Crop,
            NavigationToViewEnum.LuminosityMask, NavigationToViewEnum.DodgeBurn, NavigationToViewEnum.SunRays,
            NavigationToViewEnum.SetOrientation, NavigationToViewEnum.Picker, NavigationToViewEnum.OpenCurve,
            NavigationToViewEnum.OpenLut, NavigationToViewEnum.OpenMask, NavigationToViewEnum.OpenTexture,
            NavigationToViewEnum.AddPreset, NavigationToViewEnum.EditPreset, NavigationToViewEnum.ViewPreset,
            NavigationToViewEnum.Filters, NavigationToViewEnum.Transformation, NavigationToViewEnum.HistoryInfo,
            NavigationToViewEnum.AutoRetouch, NavigationToViewEnum.ManualRetouch, NavigationToViewEnum.RedEye,
            NavigationToViewEnum.Eyelin, NavigationToViewEnum.DuplicateRetouch, NavigationToViewEnum.WonderColor,
            NavigationToViewEnum.SpectrLab, NavigationToViewEnum.ViewAdjustment, NavigationToViewEnum.EditLayer,
            NavigationToViewEnum.Retouch, NavigationToViewEnum.Scale, NavigationToViewEnum.Clarity,
            NavigationToViewEnum.ScanToSave,
        };

        /// <summary>
        /// Tool modes that keep their own changes out of the edit history until they finish.
        /// </summary>
        private static readonly HashSet<NavigationToViewEnum> _historyHeldBackModes = new HashSet<NavigationToViewEnum>
        {
            NavigationToViewEnum.Retouch, NavigationToViewEnum.Scale, NavigationToViewEnum.Clarity, NavigationToViewEnum.ScanToSave,
        };

        private readonly IEventAggregator _eventAggregator;
        private NavigationToViewEnum _module;
        private bool _isZoomEnabled;
        private bool _isCompareEnabled;
        private bool _isQuickCompareEnabled;

        #endregion

        #region Delegates

        public Action OpenCanExecuteAction { get; set; }
        public Action SharePopupCanExecuteAction { get; set; }
        public Action ZoomCanExecuteAction { get; set; }
        public Action ZoomInCanExecuteAction { get; set; }
        public Action ZoomOutCanExecuteAction { get; set; }
        public Action ImageCompareCanExecuteAction { get; set; }
        public Action ImageQuickCompareCanExecuteAction { get; set; }
        public Action UndoCanExecuteAction { get; set; }
        public Action HistoryCanExecuteAction { get; set; }
        public Action ResetHistoryCanExecuteAction { get; set; }
        public Action CropEnabledChanged { get; set; }
        public Action CropIsCheckedChanged { get; set; }
        public Action CancelEnabledChanged { get; set; }
        public Action ApplyEnabledChanged { get; set; }

        /// <summary>
        /// Whether the right (adjustments) panel and the presets panel are shown.
        /// </summary>
        public Action<bool> RightPanelVisibilityAction { get; set; }
        public Action<bool> PresetsPanelVisibilityChangedAction { get; set; }

        /// <summary>
        /// Whether the presets and adjusters toggles themselves are shown.
        /// </summary>
        public Action<bool> PresetsVisibilityChangedAction { get; set; }
        public Action<bool> AdjustersVisibilityChangedAction { get; set; }

        public Action<bool> PluginButtonsVisibilityChanged { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts from the module current now. The subscriptions are weak, so the owner keeps the
        /// model alive.
        /// </summary>
        public TopToolbarEnabledModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            SetModule(NavigationManager.Instance.GetCurrentModule());

            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ZoomEnabled>().Subscribe(OnZoomEnabled, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CompareEnabled>().Subscribe(OnCompareEnabled, ThreadOption.UIThread);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Subscribe(OnQuickCompareEnabled, ThreadOption.UIThread);
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread);
        }

        #endregion

        #region Rules

        /// <summary>
        /// The Open relay's own rule applies too; a host's image cannot be replaced, and nothing
        /// opens while a document loads.
        /// </summary>
        public bool GetIsOpenCanExecute()
        {
            return !IsPluginMode &&
                   _module != NavigationToViewEnum.Empty &&
                   CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Open.CanExecute();
        }

        public bool GetIsSharePopupCanExecute()
        {
            return !IsPluginMode && IsEditingView(_module);
        }

        public bool GetIsZoomCanExecute()
        {
            return _isZoomEnabled;
        }

        public bool GetIsZoomInCanExecute()
        {
            return _isZoomEnabled;
        }

        public bool GetIsZoomOutCanExecute()
        {
            return _isZoomEnabled;
        }

        public bool GetIsImageCompareCanExecute()
        {
            return _isCompareEnabled;
        }

        public bool GetIsImageQuickCompareCanExecute()
        {
            return _isQuickCompareEnabled;
        }

        public bool GetIsUndoCanExecute()
        {
            return GetIsHistoryCanExecute();
        }

        public bool GetIsRedoCanExecute()
        {
            return GetIsHistoryCanExecute();
        }

        public bool GetIsHistoryCanExecute()
        {
            return IsImageModule(_module) && !_historyHeldBackModes.Contains(_module);
        }

        /// <summary>
        /// The toggle can always leave crop mode; entering follows the Crop relay's rule. The
        /// parameter is the toggle's state and does not change the answer.
        /// </summary>
        public bool GetIsCropCanExecute(bool? isChecked)
        {
            return GetCropIsChecked() ||
                   CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ToolsCommands.Crop.CanExecute();
        }

        public bool GetCropIsChecked()
        {
            return _module == NavigationToViewEnum.Crop;
        }

        /// <summary>
        /// Cancel hands the image back unchanged at any time; Apply exports the edited image, so it
        /// waits until no tool is open.
        /// </summary>
        public bool GetIsCancelCommandCanExecute()
        {
            return IsPluginMode;
        }

        public bool GetIsApplyCommandCanExecute()
        {
            return IsPluginMode && IsEditingView(_module);
        }

        #endregion

        #region Private methods

        private static bool IsPluginMode => PluginHelper.Instance.IsPluginMode;

        /// <summary>
        /// The views where export and print work.
        /// </summary>
        private static bool IsEditingView(NavigationToViewEnum module)
        {
            return module >= NavigationToViewEnum.PhotoTransform && module <= NavigationToViewEnum.Photos;
        }

        private static bool IsImageModule(NavigationToViewEnum module)
        {
            return IsEditingView(module) || _imageModes.Contains(module);
        }

        /// <summary>
        /// A new module takes back whatever the previous tool switched on or off.
        /// </summary>
        private void SetModule(NavigationToViewEnum module)
        {
            _module = module;
            _isZoomEnabled = IsImageModule(module);
            _isCompareEnabled = IsImageModule(module);
            _isQuickCompareEnabled = IsImageModule(module);
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            SetModule(module);

            OpenCanExecuteAction?.Invoke();
            SharePopupCanExecuteAction?.Invoke();
            RaiseZoomCanExecute();
            ImageCompareCanExecuteAction?.Invoke();
            ImageQuickCompareCanExecuteAction?.Invoke();
            UndoCanExecuteAction?.Invoke();
            HistoryCanExecuteAction?.Invoke();
            ResetHistoryCanExecuteAction?.Invoke();
            CropEnabledChanged?.Invoke();
            CropIsCheckedChanged?.Invoke();
            CancelEnabledChanged?.Invoke();
            ApplyEnabledChanged?.Invoke();
            PluginButtonsVisibilityChanged?.Invoke(IsPluginMode);
            PresetsVisibilityChangedAction?.Invoke(IsEditingView(module));
            AdjustersVisibilityChangedAction?.Invoke(IsEditingView(module));
        }

        private void OnZoomEnabled(bool isEnabled)
        {
            _isZoomEnabled = isEnabled;
            RaiseZoomCanExecute();
        }

        private void OnCompareEnabled(bool isEnabled)
        {
            _isCompareEnabled = isEnabled;
            ImageCompareCanExecuteAction?.Invoke();
        }

        private void OnQuickCompareEnabled(bool isEnabled)
        {
            _isQuickCompareEnabled = isEnabled;
            ImageQuickCompareCanExecuteAction?.Invoke();
        }

        private void RaiseZoomCanExecute()
        {
            ZoomCanExecuteAction?.Invoke();
            ZoomInCanExecuteAction?.Invoke();
            ZoomOutCanExecuteAction?.Invoke();
        }

        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            RightPanelVisibilityAction?.Invoke(isVisible);
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            PresetsPanelVisibilityChangedAction?.Invoke(isVisible);
        }


        #endregion
    }
}
