/*
 * Backs the editor's top toolbar: it turns button presses into calls on TopToolbarModel, which
 * performs the actions, and reads every enabled state from TopToolbarEnabledModel. Both models
 * report changes back through delegate properties that Init wires to private handlers. Those
 * handlers either copy values into bindable properties or raise CanExecuteChanged on the matching
 * command. TopToolbarMediatorModel receives both models plus the undo/redo rules and forwards
 * compare and quick-compare events back here. Compare, quick compare and the edit history keep
 * small pieces of shared state, so the order of updates in those handlers matters.
 */
using Aurora.TopToolbar.Models;
using Aurora.TopToolbar.Views;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Models;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Common.Plugin;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Aurora.TopToolbar.ViewModels
{
    /// <summary>
    /// Every bindable property raises change notification only when its value really changes,
    /// except PopupMenuOpen. The object is fully wired by the constructor, and no setup call is
    /// needed afterwards.
    /// </summary>
    public class TopToolbarViewModel : ObservableItem
    {
        #region Members
        /// <summary>
        /// Executes toolbar actions (zoom, compare, history, export, panels) and raises the
        /// callbacks assigned in Init.
        /// </summary>
        private TopToolbarModel _topToolbarModel;
        /// <summary>
        /// Source of truth for which commands are enabled; it calls the *CanExecuteAction delegates
        /// when a state changes.
        /// </summary>
        private TopToolbarEnabledModel _topToolbarEnableModel;
        /// <summary>
        /// Receives both models and the undo/redo predicates, and reports compare and quick-compare
        /// requests made outside the toolbar buttons.
        /// </summary>
        private TopToolbarMediatorModel _topToolbarMediator;

        private bool _isImageCompare;
        private bool _isQuickCompare;
        /// <summary>
        /// Compare state saved when quick compare turns on, and restored when it turns off.
        /// </summary>
        private bool _imageCompareStateBeforeQuickCompare;
        private bool _isShareChecked;
        private bool _presetsIsChecked;
        private bool _presetsIsVisible;
        private bool _adjustersIsIsVisible;
        private bool _adjustersIsChecked;
        private bool _cropIsChecked;
        private bool _isPluginMode;
        private bool _isPluginButtonsVisible;
        private bool _isCropVisible;
        private bool _isZoomListOpen;
        private bool _isTrial;
        /// <summary>
        /// Guid of the step the model reports as current. HistoryStepCommandExecute compares
        /// against it so that reselecting the current step sends nothing.
        /// </summary>
        private string _actualStepInHistory;
        private bool _isOpenEnabled;

        private ShareViewModel _shareViewModel;
        private ZoomMenuValuesViewModel _zoomMenuValuesViewModel;
        private ObservableCollection<IHistoryStepInfo> _historyStepsList;
        private IHistoryStepInfo _selectedHistoryStep;
        private ZoomModeEnum _zoomMode;

        public bool IsShareChecked
        {
            get => _isShareChecked;
            set
            {
                if (_isShareChecked != value)
                {
                    _isShareChecked = value;
                    RaisePropertyChanged(() => IsShareChecked);
                }
            }
        }

        public ShareViewModel ShareViewModel
        {
            get => _shareViewModel;
            set
            {
                if (_shareViewModel != value)
                {
                    _shareViewModel = value;
                    RaisePropertyChanged(() => ShareViewModel);
                }
            }
        }

        public ZoomMenuValuesViewModel ZoomMenuValuesViewModel
        {
            get => _zoomMenuValuesViewModel;
            set
            {
                if (_zoomMenuValuesViewModel != value)
                {
                    _zoomMenuValuesViewModel = value;
                    RaisePropertyChanged(() => ZoomMenuValuesViewModel);
                }
            }
        }

        public ZoomModeEnum ZoomMode
        {
            get => _zoomMode;
            set
            {
                if (_zoomMode != value)
                {
                    _zoomMode = value;
                    RaisePropertyChanged(() => ZoomMode);
                }
            }
        }

        public bool IsImageCompare
        {
            get => _isImageCompare;
            set
            {
                if (_isImageCompare != value)
                {
                    _isImageCompare = value;
                    RaisePropertyChanged(() => IsImageCompare);
                }
            }
        }

        public bool IsQuickCompare
        {
            get => _isQuickCompare;
            set
            {
                if (_isQuickCompare != value)
                {
                    _isQuickCompare = value;
                    RaisePropertyChanged(() => IsQuickCompare);
                }
            }
        }

        public bool PresetsIsChecked
        {
            get => _presetsIsChecked;
            set
            {
                if (_presetsIsChecked != value)
                {
                    _presetsIsChecked = value;
                    RaisePropertyChanged(() => PresetsIsChecked);
                }
            }
        }

        public bool PresetsIsVisible
        {
            get => _presetsIsVisible;
            set
            {
                if (_presetsIsVisible != value)
                {
                    _presetsIsVisible = value;
                    RaisePropertyChanged(() => PresetsIsVisible);
                }
            }
        }

        public bool AdjustersIsIsVisible
        {
            get => _adjustersIsIsVisible;
            set
            {
                if (_adjustersIsIsVisible != value)
                {
                    _adjustersIsIsVisible = value;
                    RaisePropertyChanged(() => AdjustersIsIsVisible);
                }
            }
        }

        public ObservableCollection<IHistoryStepInfo> HistoryStepsList
        {
            get => _historyStepsList;
            set
            {
                if (_historyStepsList != value)
                {
                    _historyStepsList = value;
                    RaisePropertyChanged(() => HistoryStepsList);
                }
            }
        }

        public bool AdjustersIsChecked
        {
            get => _adjustersIsChecked;
            set
            {
                if (_adjustersIsChecked != value)
                {
                    _adjustersIsChecked = value;
                    RaisePropertyChanged(() => AdjustersIsChecked);
                }
            }
        }

        public bool CropIsChecked
        {
            get => _cropIsChecked;
            set
            {
                if (_cropIsChecked != value)
                {
                    _cropIsChecked = value;
                    RaisePropertyChanged(() => CropIsChecked);
                }
            }
        }

        public bool IsPluginMode
        {
            get => _isPluginMode;
            set
            {
                if (_isPluginMode != value)
                {
                    _isPluginMode = value;
                    RaisePropertyChanged(() => IsPluginMode);
                }
            }
        }

        public bool IsPluginButtonsVisible
        {
            get => _isPluginButtonsVisible;
            set
            {
                if (_isPluginButtonsVisible != value)
                {
                    _isPluginButtonsVisible = value;
                    RaisePropertyChanged(() => IsPluginButtonsVisible);
                }
            }
        }

        public bool IsCropVisible
        {
            get => _isCropVisible;
            set
            {
                if (_isCropVisible != value)
                {
                    _isCropVisible = value;
                    RaisePropertyChanged(() => IsCropVisible);
                }
            }
        }

        public bool IsZoomListOpen
        {
            get => _isZoomListOpen;
            set
            {
                if (_isZoomListOpen != value)
                {
                    _isZoomListOpen = value;
                    RaisePropertyChanged(() => IsZoomListOpen);
                }
            }
        }

        public IHistoryStepInfo SelectedHistoryStep
        {
            get => _selectedHistoryStep;
            set
            {
                if (_selectedHistoryStep != value)
                {
                    _selectedHistoryStep = value;
                    RaisePropertyChanged(() => SelectedHistoryStep);
                    RaiseCanExecuteHistoryCommand();
                }
             }
        }

        public bool IsTrial
        {
            get => _isTrial;
            private set
            {
                if (_isTrial != value)
                {
                    _isTrial = value;
                    RaisePropertyChanged(() => IsTrial);
                }
            }
        }

        /// <summary>
        /// This setter has no equality check, so assigning the same collection still raises
        /// PropertyChanged.
        /// </summary>
        private ObservableCollection<CommonMenuItem> _popupMenuOpen;
        public ObservableCollection<CommonMenuItem> PopupMenuOpen
        {
            get => _popupMenuOpen;
            set
            {
                _popupMenuOpen = value;
                RaisePropertyChanged(() => PopupMenuOpen);
            }
        }

        public bool IsOpenEnabled
        {
            get => _isOpenEnabled;
            set { if (_isOpenEnabled != value) { _isOpenEnabled = value; RaisePropertyChanged("IsOpenEnabled"); } }
        }

        /// <summary>
        /// Both values are computed on every read but are announced only once, in Init, so bindings
        /// pick up later permission or version changes only if something raises these names again.
        /// </summary>
        public bool IsHistoryVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.EditServicesHistory);
        public bool IsAuroraExpress => ApplicationHelper.Instance.ApplicationVersion == ApplicationVersionEnum.AuroraExpress;

        #endregion

        #region Constructors
        /// <summary>
        /// All models, callbacks and commands are created in Init, so the instance is usable as
        /// soon as it is constructed.
        /// </summary>
        public TopToolbarViewModel() => Init();
        #endregion

        #region Command Implementations

        private DelegateCommand _openCommand;
        private DelegateCommand _purchaseCommand;
        private DelegateCommand _zoomCommand;
        private DelegateCommand _zoomMenuCommand;
        private DelegateCommand<ZoomModeEnum?> _zoomModeCommand;
        private DelegateCommand<bool?> _compareCommand;
        private DelegateCommand<bool?> _quickCompareCommand;
        private DelegateCommand _shareCommand;
        private DelegateCommand _zoomOutCommand;
        private DelegateCommand _zoomInCommand;
        private DelegateCommand _batchCommand;
        private DelegateCommand _undoCommand;
        private DelegateCommand _redoCommand;
        private DelegateCommand _resetHistoryCommand;
        private DelegateCommand _historyStepCommand;
        private DelegateCommand _historyCommand;
        private DelegateCommand _presetsCommand;
        private DelegateCommand _adjustersCommand;
        private DelegateCommand<bool?> _cropCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _applyCommand;
        private DelegateCommand _openButtonCommand;

        /// <summary>
        /// Each command is created lazily on first access and cached in its field. Commands that
        /// bind a model method capture the model instance current at that moment, so they must not
        /// be touched before Init assigns that model.
        /// </summary>
        public DelegateCommand OpenButtonCommand => _openButtonCommand ?? (_openButtonCommand = new DelegateCommand(OpenButtonExecute));
        public DelegateCommand ShareCommand => _shareCommand ?? (_shareCommand = new DelegateCommand(ShareCommandExecute, ShareCommandCanExecute));
        /// <summary>
        /// The execute delegate is taken from _topToolbarMediator when the command is first read,
        /// so OpenCommand must not be read before the mediator is created in Init.
        /// InitPopupMenuOpen and RaiseOpenCanExecute are the paths that touch it.
        /// </summary>
        public DelegateCommand OpenCommand => _openCommand ?? (_openCommand = new DelegateCommand(_topToolbarMediator.OpenImageExecute, OpenCommandCanExecute));
        public DelegateCommand PurchaseCommand => _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(PurchaseCommandExecute));
        public DelegateCommand<ZoomModeEnum?> ZoomModeCommand => _zoomModeCommand ?? (_zoomModeCommand = new DelegateCommand<ZoomModeEnum?>(ZoomModeCommandExecute, ZoomModeCommandCanExecute));
        public DelegateCommand<bool?> CompareCommand => _compareCommand ?? (_compareCommand = new DelegateCommand<bool?>(CompareCommandExecute, CompareCommandCanExecute));
        public DelegateCommand<bool?> QuickCompareCommand => _quickCompareCommand ?? (_quickCompareCommand = new DelegateCommand<bool?>(QuickCompareCommandExecute, QuickCompareCommandCanExecute));
        public DelegateCommand BatchCommand => _batchCommand ?? (_batchCommand = new DelegateCommand(BatchCommandExecute, GetCanBatchCommandExecute));
        public DelegateCommand ZoomCommand => _zoomCommand ?? (_zoomCommand = new DelegateCommand(ZoomCommandExecute, ZoomCommandCanExecute));
        public DelegateCommand ZoomMenuCommand => _zoomMenuCommand ?? (_zoomMenuCommand = new DelegateCommand(ZoomMenuCommandExecute, ZoomCommandCanExecute));
        public DelegateCommand ZoomOutCommand => _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(ZoomOutCommandExecute, ZoomOutCommandCanExecute));
        public DelegateCommand ZoomInCommand => _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(ZoomInCommandExecute, ZoomInCommandCanExecute));
        public DelegateCommand UndoCommand => _undoCommand ?? (_undoCommand = new DelegateCommand(UndoCommandExecute, UndoCommandCanExecute));
        public DelegateCommand RedoCommand => _redoCommand ?? (_redoCommand = new DelegateCommand(RedoCommandExecute, RedoCommandCanExecute));
        public DelegateCommand HistoryStepCommand => _historyStepCommand ?? (_historyStepCommand = new DelegateCommand(HistoryStepCommandExecute));
        public DelegateCommand HistoryCommand => _historyCommand ?? (_historyCommand = new DelegateCommand(HistoryCommandExecute, HistoryCommandCanExecute));
        public DelegateCommand ResetHistoryCommand => _resetHistoryCommand ?? (_resetHistoryCommand = new DelegateCommand(ResetHistoryCommandExecute, ResetHistoryCommandCanExecute));
        public DelegateCommand PresetsCommand => _presetsCommand ?? (_presetsCommand = new DelegateCommand(PresetsCommandExecute));
        public DelegateCommand AdjustersCommand => _adjustersCommand ?? (_adjustersCommand = new DelegateCommand(AdjustersCommandExecute));
        /// <summary>
        /// CropCommand calls the models directly with no wrapper, so it can only be built after
        /// both _topToolbarModel and _topToolbarEnableModel exist. Init first reads it when wiring
        /// CropEnabledChanged, after both are created.
        /// </summary>
        public DelegateCommand<bool?> CropCommand => _cropCommand ?? (_cropCommand = new DelegateCommand<bool?>(_topToolbarModel.SetCropMode, _topToolbarEnableModel.GetIsCropCanExecute));
        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute, CancelCommandCanExecute));
        public DelegateCommand ApplyCommand => _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyCommandExecute, ApplyCommandCanExecute));
        #endregion

        #region Methods

        /// <summary>
        /// The order of steps matters. The action model is created and wired first, then the
        /// enabled-state model, whose callbacks read the command properties and so create those
        /// commands. The mediator is created last and handed both models. The popup menu is built
        /// only after that, because it reads OpenCommand.
        /// </summary>
        private void Init()
        {
            // Initial state: compare mode is off, and crop is shown until a plugin state change
            // says otherwise.
            IsImageCompare = false;
            IsCropVisible = true;

            #region Model creation
            _topToolbarModel = new TopToolbarModel();
            _topToolbarModel.PopupShareClosed = PopupShareClosed;
            _topToolbarModel.CompareIsStateChanged = CompareIsStateChanged;
            _topToolbarModel.ZoomModeChanged = ZoomModeChanged;
            _topToolbarModel.ZoomScaleChanged = ZoomScaleChanged;
            _topToolbarModel.FitToScreenScaleChanged = FitToScreenScaleChanged;
            _topToolbarModel.ImageCompareTrigger = ImageCompareTrigger;
            _topToolbarModel.QuickCompareIsChanging = QuickCompareIsChanging;
            _topToolbarModel.HistoryStepsListChanged = HistoryStepsListChanged;
            _topToolbarModel.HistoryCurrentStepChanged = HistoryCurrentStepChanged;
            _topToolbarModel.ExportFinished = OnExportFinished;
            _topToolbarModel.TrialChanged = OnTrialChanged;

            // Seeds IsTrial from the model, since TrialChanged fires only on later changes.
            OnTrialChanged();
            // The permission- and version-based properties have no backing field, so they are
            // announced once here for the initial binding.
            RaisePropertyChanged(() => IsHistoryVisible);
            RaisePropertyChanged(() => IsAuroraExpress);

            _topToolbarEnableModel = new TopToolbarEnabledModel();
            _topToolbarEnableModel.OpenCanExecuteAction = RaiseOpenCanExecute;
            _topToolbarEnableModel.SharePopupCanExecuteAction = RaiseShareCanExecute;
            _topToolbarEnableModel.ZoomCanExecuteAction = RaiseZoomCanExecute;
            _topToolbarEnableModel.ZoomInCanExecuteAction = RaiseZoomInCanExecute;
            _topToolbarEnableModel.ZoomOutCanExecuteAction = RaiseZoomOutCanExecute;
            _topToolbarEnableModel.ImageCompareCanExecuteAction = RaiseImageCompareCanExecute;
            _topToolbarEnableModel.ImageQuickCompareCanExecuteAction = RaiseImageQuickCompareCanExecute;
            _topToolbarEnableModel.RightPanelVisibilityAction = OnRightPanelVisibilityChanged;
            _topToolbarEnableModel.PresetsPanelVisibilityChangedAction = OnPresetsPanelVisibilityChanged;
            _topToolbarEnableModel.PresetsVisibilityChangedAction = OnPresetsVisibilityChanged;
            _topToolbarEnableModel.AdjustersVisibilityChangedAction = OnAdjustersVisibilityChanged;
            // These assignments read UndoCommand, HistoryCommand and the others, which creates
            // those commands now. Their CanExecute methods null-check HistoryStepsList, which is
            // still null at this point.
            _topToolbarEnableModel.UndoCanExecuteAction = UndoCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.HistoryCanExecuteAction = HistoryCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.ResetHistoryCanExecuteAction = ResetHistoryCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.CropEnabledChanged = CropCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.CropIsCheckedChanged = OnCropIsCheckedChanged;
            _topToolbarEnableModel.CancelEnabledChanged = CancelCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.ApplyEnabledChanged = ApplyCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.PluginButtonsVisibilityChanged = OnPluginButtonsVisibilityChanged;

            //Share
            _shareViewModel = new ShareViewModel(_topToolbarEnableModel);

            //Zoom Menu
            ZoomMenuValuesViewModel = new ZoomMenuValuesViewModel();

            // The mediator asks the same undo/redo predicates used by the commands, so both paths
            // apply identical rules.
            _topToolbarMediator = new TopToolbarMediatorModel();
            _topToolbarMediator.RedoCanExecute = RedoCommandCanExecute;
            _topToolbarMediator.UndoCanExecute = UndoCommandCanExecute;
            _topToolbarMediator.QuickCompareCommandFired = OnQuickCompareCommand;
            _topToolbarMediator.CompareCommandFired = OnCompareCommandFired;
            #endregion Model creation

            // Fluent setup: the mediator gets the action model and then the enabled-state model.
            _topToolbarMediator
                .ExecuteModel(_topToolbarModel)
                .CanExecuteModel(_topToolbarEnableModel);

            // Plugin mode is pushed by PluginManager at any time. The handler updates both the
            // plugin flag and crop visibility.
            PluginManager.Instance.PluginStateChanged += OnPluginStateChanged;

            InitPopupMenuOpen();
        }

        /// <summary>
        /// With the Batch permission, the Open button gets a two-item menu (open images, batch
        /// processing) bound to OpenCommand and BatchCommand. Without it the collection stays
        /// empty, and OpenButtonExecute opens images directly.
        /// </summary>
        private void InitPopupMenuOpen()
        {
            PopupMenuOpen = new ObservableCollection<CommonMenuItem>();

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.Batch))
            {
                BitmapImage icon = new BitmapImage(new Uri("pack://application:,,,/Aurora.TopToolbar;component/Resources/open_images_icon@2x.png", UriKind.Absolute));
                PopupMenuOpen.Add(new CommonMenuItem(NavigationToViewEnum.Files, "Open Images...".Translate(), OpenCommand, MenuItemTypeEnum.Command, icon, 14, 13));
                
                BitmapImage icon2 = new BitmapImage(new Uri("pack://application:,,,/Aurora.TopToolbar;component/Resources/batch_icon@2x.png", UriKind.Absolute));
                PopupMenuOpen.Add(new CommonMenuItem(NavigationToViewEnum.Files, "Batch Processing...".Translate(), BatchCommand, MenuItemTypeEnum.Command, icon2, 14, 13));
            }
        }

        /// <summary>
        /// A compare request arriving through the mediator toggles the current state; for example,
        /// IsImageCompare false leads to CompareCommandExecute(true).
        /// </summary>
        private void OnCompareCommandFired()
        {
            CompareCommandExecute(!IsImageCompare);
        }
        private void OnTrialChanged()
        {
            IsTrial = _topToolbarModel.IsTrial;
        }
        /// <summary>
        /// The two checks are independent. In plugin mode the application shuts down, and a trial
        /// user is also sent to sign-in if execution continues.
        /// </summary>
        private void OnExportFinished()
        {
            if (IsPluginMode)
                CloseApplication();

            if (IsTrial)
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.SignIn);
        }

        /// <summary>
        /// Crop stays visible outside plugin mode. Inside plugin mode it is visible only if the
        /// plugin allows cropping: (false, any) gives visible, (true, can crop) gives visible, and
        /// (true, cannot crop) gives hidden.
        /// </summary>
        private void OnPluginStateChanged(object sender, bool isPluginMode)
        {
            IsPluginMode = isPluginMode;
            IsCropVisible = !isPluginMode || PluginManager.Instance.IsCanCrop();
        }

        private void OnPluginButtonsVisibilityChanged(bool isVisible)
        {
            IsPluginButtonsVisible = isVisible;
        }

        /// <summary>
        /// The checked state is read back from the enabled-state model instead of being passed in,
        /// so the toggle always mirrors that model.
        /// </summary>
        private void OnCropIsCheckedChanged()
        {
            bool isChecked = _topToolbarEnableModel.GetCropIsChecked();
            CropIsChecked = isChecked;
        }

        private void OnPresetsVisibilityChanged(bool isVisible)
        {
            PresetsIsVisible = isVisible;
        }

        private void OnAdjustersVisibilityChanged(bool isVisible)
        {
            AdjustersIsIsVisible = isVisible;
        }

        private void PurchaseCommandExecute()
        {
            _topToolbarModel.Purchase();
        }

        /// <summary>
        /// The right panel holds the adjustments, so its visibility drives the Adjusters toggle's
        /// checked state, not AdjustersIsIsVisible.
        /// </summary>
        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            AdjustersIsChecked = isVisible;
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            PresetsIsChecked = isVisible;
        }

        /// <summary>
        /// Besides refreshing the command, mirrors the same rule into IsOpenEnabled for bindings
        /// that read a plain flag.
        /// </summary>
        private void RaiseOpenCanExecute()
        {
            OpenCommand.RaiseCanExecuteChanged();
            IsOpenEnabled = _topToolbarEnableModel.GetIsOpenCanExecute();
        }

        private void RaiseShareCanExecute()
        {
            ShareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ZoomCommand and ZoomMenuCommand share ZoomCommandCanExecute, so both must be refreshed
        /// together.
        /// </summary>
        private void RaiseZoomCanExecute()
        {
            ZoomCommand.RaiseCanExecuteChanged();
            ZoomMenuCommand.RaiseCanExecuteChanged();
        }

        private void RaiseZoomInCanExecute()
        {
            ZoomInCommand.RaiseCanExecuteChanged();
        }

        private void RaiseZoomOutCanExecute()
        {
            ZoomOutCommand.RaiseCanExecuteChanged();
        }

        private void RaiseImageCompareCanExecute()
        {
            CompareCommand.RaiseCanExecuteChanged();
        }

        private void RaiseImageQuickCompareCanExecute()
        {
            QuickCompareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null parameter is treated as a binding error and throws. Quick compare, by contrast,
        /// treats null as false.
        /// </summary>
        private void ZoomModeCommandExecute(ZoomModeEnum? zoomMode)
        {
            if (zoomMode == null)
                throw new Exception("zoomMode is null");

            _topToolbarModel.ZoomModeExecute(zoomMode.Value);
        }

        /// <summary>
        /// Only tells the model to change compare mode. IsImageCompare is updated later, when the
        /// model reports back through CompareIsStateChanged.
        /// </summary>
        private void CompareCommandExecute(bool? isVisible)
        {
            if (isVisible == null)
                throw new Exception("isVisible is null");
            
            _topToolbarModel.ImageCompareExecute(isVisible.Value);
        }

        /// <summary>
        /// A null parameter (for example, a button without a CommandParameter) is treated as
        /// turning quick compare off.
        /// </summary>
        private void QuickCompareCommandExecute(bool? isVisible)
        {
            if (isVisible == null)
                ImageQuickCompare(false);
            else
                ImageQuickCompare(isVisible.Value);
        }

        private void QuickCompareIsChanging(bool isVisible)
        {
            ImageQuickCompare(isVisible);
        }

        /// <summary>
        /// A request to turn quick compare on while it is already on is ignored. A request to turn
        /// it off always goes through, even when it is already off. For example, with
        /// IsQuickCompare true, ImageQuickCompare(true) returns at once, while
        /// ImageQuickCompare(false) restores compare and calls the model. The compare state is
        /// saved or restored before the model is told, so the saved value reflects the toolbar as
        /// it was.
        /// </summary>
        private void ImageQuickCompare(bool isVisible)
        {
            if (IsQuickCompare && IsQuickCompare == isVisible) return;

            bool wasQuickCompare = IsQuickCompare;
            IsQuickCompare = isVisible;

            if (wasQuickCompare != isVisible)
                SetImageCompareWhenQuickCompareChanged(isVisible);

            _topToolbarModel.ImageQuickCompareExecute(isVisible);
        }

        /// <summary>
        /// Mediator path: updates the toolbar state the same way as ImageQuickCompare, but does not
        /// call the model, and always applies the change even when it is a repeat.
        /// </summary>
        private void OnQuickCompareCommand(bool isVisible)
        {
            IsQuickCompare = isVisible;
            SetImageCompareWhenQuickCompareChanged(isVisible);
        }

        /// <summary>
        /// If HistoryStepsList is not set yet, or the id is not in it, the selection becomes null.
        /// </summary>
        private void HistoryCurrentStepChanged(string id)
        {
            _actualStepInHistory = id;

            SelectedHistoryStep = HistoryStepsList?.FirstOrDefault(x => x.Guid == id);

            RaiseCanExecuteHistoryCommand();
        }

        /// <summary>
        /// The list is copied into a new collection, so bindings see a single property change
        /// instead of item-by-item updates. The current selection is left as it is.
        /// </summary>
        private void HistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            HistoryStepsList = new ObservableCollection<IHistoryStepInfo>(list);

            RaiseCanExecuteHistoryCommand();
        }

        /// <summary>
        /// Quick compare and compare mode are mutually exclusive. Turning quick compare on saves
        /// the compare flag and clears it, and turning it off puts the saved value back. For
        /// example, with compare on: quick on saves true and sets compare off, then quick off sets
        /// compare back to true.
        /// </summary>
        private void SetImageCompareWhenQuickCompareChanged(bool isVisible)
        {
            if (isVisible)
            {
                _imageCompareStateBeforeQuickCompare = IsImageCompare;
                IsImageCompare = false;
            }
            else
            {
                IsImageCompare = _imageCompareStateBeforeQuickCompare;
            }
        }

        /// <summary>
        /// Flips compare mode locally first and then tells the model the new value.
        /// </summary>
        private void ImageCompareTrigger()
        {
            IsImageCompare = !IsImageCompare;
            _topToolbarModel.ImageCompareExecute(IsImageCompare);
        }

        /// <summary>
        /// The model is called only on a real change, so reporting the state already shown sends
        /// nothing back.
        /// </summary>
        private void CompareIsStateChanged(bool isCompare)
        {
            if (IsImageCompare != isCompare)
            {
                IsImageCompare = isCompare;
                _topToolbarModel.ImageCompareExecute(isCompare);
            }
        }

        private void PopupShareClosed()
        {
            if (IsShareChecked)
                IsShareChecked = false;
        }

        /// <summary>
        /// Dispatcher.Invoke runs Shutdown synchronously on the application's UI thread, regardless
        /// of which thread raised the export callback.
        /// </summary>
        private void CloseApplication()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
        }

        /// <summary>
        /// The Share toggle's checked state decides whether the popup is shown or hidden.
        /// PopupShareClosed clears the toggle when the popup closes by itself.
        /// </summary>
        private void ShareCommandExecute()
        {
            _topToolbarModel.ShowPopup(IsShareChecked);
        }

        private void ZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomMode = zoomMode;
        }

        private void ZoomScaleChanged(double value)
        {
            ZoomMenuValuesViewModel.ZoomScaleChanged(value);
        }

        private void FitToScreenScaleChanged(double value)
        {
            ZoomMenuValuesViewModel.SetFitToScreenValue(value);
        }

        private void BatchCommandExecute()
        {
            _topToolbarModel.ShowBatch();
        }

        private bool GetCanBatchCommandExecute()
        {
            return _topToolbarModel.CanShowBatch();
        }

        /// <summary>
        /// Applies the zoom item picked in the menu, if any, and closes the list whether or not a
        /// value was chosen.
        /// </summary>
        private void ZoomCommandExecute()
        {
            if (ZoomMenuValuesViewModel.ZoomMenuItemSelected != null)
            {
                _topToolbarModel.ZoomValueChange(ZoomMenuValuesViewModel.ZoomMenuItemSelected.Value);
            }

            IsZoomListOpen = false;
        }

        private void ZoomMenuCommandExecute()
        {
            IsZoomListOpen = true;
        }

        private void ZoomOutCommandExecute()
        {
            _topToolbarModel.ZoomOut();
        }

        private void ZoomInCommandExecute()
        {
            _topToolbarModel.ZoomIn();
        }

        private void UndoCommandExecute()
        {
            _topToolbarModel.UndoInHistory();
        }

        private void RedoCommandExecute()
        {
            _topToolbarModel.RedoInHistory();
        }

        private void HistoryCommandExecute()
        {
         
        }

        /// <summary>
        /// Selects the last entry, which is the far end from index 0. Undo is allowed while the
        /// selection is not on that entry, and Redo while it is not on index 0. This only changes
        /// the selection; the model moves only when HistoryStepCommand runs.
        /// </summary>
        private void ResetHistoryCommandExecute()
        {
            SelectedHistoryStep = HistoryStepsList[HistoryStepsList.Count - 1];
        }

        /// <summary>
        /// Skips when nothing is selected or the selection is already the model's current step, so
        /// only a real change reaches HistoryStepChange.
        /// </summary>
        private void HistoryStepCommandExecute()
        {
            if (SelectedHistoryStep == null)
                return;

            if (_actualStepInHistory == SelectedHistoryStep.Guid)
                return;

            _topToolbarModel.HistoryStepChange(SelectedHistoryStep.Guid);
        }

        /// <summary>
        /// History, undo, redo and reset all depend on the list and the selection, so any change to
        /// either must refresh all four.
        /// </summary>
        private void RaiseCanExecuteHistoryCommand()
        {
            HistoryCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
            ResetHistoryCommand.RaiseCanExecuteChanged();
        }

        private void PresetsCommandExecute()
        {
            _topToolbarModel.PresetsPanelVisibilityChange();
        }

        private void AdjustersCommandExecute()
        {
            _topToolbarModel.RightPanelVisibilityChange();
        }

        /// <summary>
        /// Cancel in plugin mode runs the shared Files Close command from the mediator container.
        /// </summary>
        private void CancelCommandExecute()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }

        /// <summary>
        /// Export to the plugin runs through the model. OnExportFinished decides what happens once
        /// the model signals completion.
        /// </summary>
        private async void ApplyCommandExecute()
        {
            await _topToolbarModel.ExportToPlugin();
        }

        /// <summary>
        /// The Open button acts directly only when no popup menu was built (no Batch permission).
        /// Otherwise the menu's items run Open or Batch.
        /// </summary>
        private void OpenButtonExecute()
        {
            if (PopupMenuOpen.Count == 0)
            {
                OpenCommand.Execute();
            }
        }
        #endregion

        #region CanExecute Methods

        private bool OpenCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsOpenCanExecute();
        }

        private bool ShareCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsSharePopupCanExecute();
        }

        private bool ZoomModeCommandCanExecute(ZoomModeEnum? zoomMode)
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute();
        }

        private bool ZoomCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute();
        }

        private bool ZoomOutCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomOutCanExecute();
        }

        private bool ZoomInCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomInCanExecute();
        }

        private bool CompareCommandCanExecute(bool? isCompare)
        {
            return _topToolbarEnableModel.GetIsImageCompareCanExecute();
        }

        private bool QuickCompareCommandCanExecute(bool? isQuickCompare)
        {
            return _topToolbarEnableModel.GetIsImageQuickCompareCanExecute();
        }

        /// <summary>
        /// Undo needs the selection not to be on the last index. For example, with 3 steps and
        /// index 0 selected, 0 != 2, so Undo is enabled if the model allows it. With no selection
        /// IndexOf gives -1, which passes the index check whenever the list is non-empty.
        /// </summary>
        private bool UndoCommandCanExecute()
        {
            return HistoryStepsList != null &&
                   HistoryStepsList.IndexOf(SelectedHistoryStep) != HistoryStepsList.Count - 1 &&
                   _topToolbarEnableModel.GetIsUndoCanExecute();
        }

        /// <summary>
        /// Redo needs the selection not to be on index 0. For example, with 3 steps and index 2
        /// selected, Redo is enabled, while with index 0 it is disabled.
        /// </summary>
        private bool RedoCommandCanExecute()
        {
            return HistoryStepsList != null &&
                   HistoryStepsList.IndexOf(SelectedHistoryStep) != 0 &&
                   _topToolbarEnableModel.GetIsRedoCanExecute();
        }

        /// <summary>
        /// History needs at least two steps. A single step means there is nothing to move between.
        /// </summary>
        private bool HistoryCommandCanExecute()
        {
            return HistoryStepsList != null &&
                   HistoryStepsList.Count > 1 &&
                   _topToolbarEnableModel.GetIsHistoryCanExecute();
        }

        /// <summary>
        /// Reset is offered only while the selection differs from the last entry, which
        /// ResetHistoryCommandExecute selects.
        /// </summary>
        private bool ResetHistoryCommandCanExecute()
        {
            return HistoryStepsList != null &&
                   HistoryStepsList.Count > 0 &&
                   SelectedHistoryStep != HistoryStepsList[HistoryStepsList.Count - 1] &&
                   _topToolbarEnableModel.GetIsHistoryCanExecute();
        }

        private bool CancelCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsCancelCommandCanExecute();
        }

        private bool ApplyCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsApplyCommandCanExecute();
        }

        #endregion
    }
}
