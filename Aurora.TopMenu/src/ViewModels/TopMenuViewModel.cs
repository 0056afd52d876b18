/*
 * Exposes the main menu's commands, captions and item lists to the view, and forwards each command
 * to a per-menu model or a shared command mediator. The constructor creates the menu models first.
 * It then builds the plugin, language, background-colour and workspace item lists, hooks the
 * models' change callbacks to the matching commands' RaiseCanExecuteChanged, and subscribes to
 * application events. Those events swap the active document's managers, toggle show/hide
 * captions and enable or disable the whole menu around progress displays. Commands are created
 * lazily on first read and kept, so the instance a callback refreshes is the same one the view
 * binds to.
 */
using Aurora.About;
using Aurora.Core.Documents;
using Aurora.TopMenu.Models;
using Aurora.TopMenu.Views;
using Aurora.UpgradeDialog;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.ExportDialog.Models;
using Common.Infrastructure.Common;
using Common.Infrastructure;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Settings;
using Common.LoadImage;
using Common.Localizer;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Plugin;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Infrastructure.Helpers;

namespace Aurora.TopMenu.ViewModels
{
    /// <summary>
    /// One instance holds all menu state. Fields are filled in the constructor and then changed
    /// only by command handlers and event callbacks, which the subscriptions deliver mostly on the
    /// UI thread.
    /// </summary>
    public class TopMenuViewModel : ObservableItem
    {
        /// <summary>
        /// Flags backing the notifying properties; plugin mode is read once from the top menu
        /// model, while compare and clipping follow their visibility events.
        /// </summary>
        private bool _isPluginMode,
                     _isClippingVisible,
                     _isCompareVisible;

        /// <summary>
        /// Captions for the panel toggle items; each holds either the show or the hide text from
        /// the view menu model, chosen by the latest visibility event.
        /// </summary>
        private string _fileName,
                       _layersPanelItemMenuHeader,
                       _histogramPanelItemMenuHeader,
                       _imageInfoItemMenuHeader,
                       _presetsMenuItemHeader,
                       _toolbarMenuItemHeader,
                       _allToolbarMenuItemHeader;

        /// <summary>
        /// Collection bound to the plugins menu; InitPlugins clears and refills this same instance
        /// rather than replacing it, so existing bindings keep working.
        /// </summary>
        private ObservableCollection<FrameworkElement> _plugins;
        /// <summary>
        /// Menu items for the primary and secondary plugin lists, built on first request and then
        /// reused on every rebuild.
        /// </summary>
        private List<FrameworkElement> _primaryPluginsMenuItems,
                                       _secondaryPluginsMenuItems;
        /// <summary>
        /// The submenu that groups the open-file entry with the secondary plugins; created once and
        /// re-added to Plugins on each rebuild.
        /// </summary>
        private MenuItem _otherPluginsMenuItem;

        /// <summary>
        /// Checkable menu items whose CommandParameter carries the CultureInfo or SolidColorBrush
        /// that their command receives.
        /// </summary>
        private ObservableCollection<MenuItem> _languages, _backgroundColors;

        /// <summary>
        /// The Workspaces menu: one item per workspace, then the save, delete, default and folder
        /// items; InitWorkspaces clears and refills this same instance.
        /// </summary>
        private ObservableCollection<FrameworkElement> _workspaces;

        /// <summary>
        /// Per-menu models created in Init; every lazily built command captures their methods, so
        /// they must exist before any command property is read.
        /// </summary>
        private FileMenuModel _fileMenuModel;
        private HelpMenuModel _helpMenuModel;
        private FiltersMenuModel _filtersMenuModel;
        private WorkspacesMenuModel _workspacesMenuModel;
        private LayersMenuModel _layersMenuModel;
        private ToolsMenuModel _toolsMenuModel;
        private EditMenuModel _editMenuModel;
        private TelmeniaAccountMenuModel _telmeniaAccountMenuModel;
        private WindowMenuModel _windowMenuModel;
        private ImageMenuModel _imageMenuModel;
        private ViewMenuModel _viewMenuModel;

        /// <summary>
        /// Mode commands taken from the common mediator; the brush size and softness items forward
        /// to them.
        /// </summary>
        private ModesCommandManager _modesCommands;
        private TopMenuModel _topMenuModel;
        private ICommonCommandMediatorContainer _commandMediator;
        /// <summary>
        /// Bound to the menu's enabled state; Init sets the field directly to true, and the
        /// progress events toggle it afterwards.
        /// </summary>
        private bool _topMenuEnabled;
        /// <summary>
        /// Cached managers of the document in use; filled lazily from the current document and
        /// replaced when a new document is created.
        /// </summary>
        private MaskManager _maskManager;
        private ILayersManager _layersManager;


        #region Public Properties

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// OnShowProgress sets it to false and OnHideProgress sets it back to true.
        /// </summary>
        public bool TopMenuEnabled
        {
            get
            {
                return _topMenuEnabled;
            }
            set
            {
                _topMenuEnabled = value;
                RaisePropertyChanged(() => TopMenuEnabled);
            }
        }

        /// <summary>
        /// Reads the current document's mask manager only while the cache is null; later reads
        /// return the cached instance until OnNewDocumentCreated assigns a new one.
        /// </summary>
        private MaskManager MaskManager
        {
            get
            {
                _maskManager = _maskManager ?? AuroraImageDocumentContainer.Instance.CurrentImageDocument.MaskManager;
                return _maskManager;
            }

            set
            {
                _maskManager = value;
            }
        }

        /// <summary>
        /// Same lazy cache as MaskManager. The mask commands' can-execute checks read it, so it
        /// reflects the latest created document rather than re-reading the container each time.
        /// </summary>
        private ILayersManager LayersManager
        {
            get
            {
                if (_layersManager == null && AuroraImageDocumentContainer.Instance.CurrentImageDocument != null)
                {
                    _layersManager = AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersManager;
                }
                return _layersManager;
            }

            set
            {
                _layersManager = value;
            }
        }

        /// <summary>
        /// Unlike the caption properties, this setter raises PropertyChanged without comparing the
        /// old and new values.
        /// </summary>
        public ObservableCollection<MenuItem> BackgroundColors
        {
            get { return _backgroundColors; }
            set
            {
                _backgroundColors = value;
                RaisePropertyChanged(() => BackgroundColors);
            }
        }

        /// <summary>
        /// Caption for the layers panel item; OnLayersVisibilityChangedEvent switches it, and the
        /// inequality guard skips notification when the same text is assigned again.
        /// </summary>
        public string LayersPanelItemMenuHeader
        {
            get
            {
                return _layersPanelItemMenuHeader;
            }
            set
            {
                if (_layersPanelItemMenuHeader != value)
                {
                    _layersPanelItemMenuHeader = value;
                    RaisePropertyChanged(() => LayersPanelItemMenuHeader);
                }
            }
        }

        /// <summary>
        /// Caption for the histogram item, switched by OnHistogramVisibilityChangedEvent between
        /// the view model's hide and show texts.
        /// </summary>
        public string HistogramPanelItemMenuHeader
        {
            get
            {
                return _histogramPanelItemMenuHeader;
            }
            set
            {
                if (_histogramPanelItemMenuHeader != value)
                {
                    _histogramPanelItemMenuHeader = value;
                    RaisePropertyChanged(() => HistogramPanelItemMenuHeader);
                }
            }
        }

        /// <summary>
        /// Caption for the image info item, switched by OnImageInfoVisibilityChangedEvent.
        /// </summary>
        public string ImageInfoItemMenuHeader
        {
            get
            {
                return _imageInfoItemMenuHeader;
            }
            set
            {
                if (_imageInfoItemMenuHeader != value)
                {
                    _imageInfoItemMenuHeader = value;
                    RaisePropertyChanged(() => ImageInfoItemMenuHeader);
                }
            }
        }

        /// <summary>
        /// Caption for the presets panel item; it starts with the show text and
        /// OnPresetsPanelVisibilityChanged updates it.
        /// </summary>
        public string PresetsMenuItemHeader
        {
            get
            {
                return _presetsMenuItemHeader;
            }
            set
            {
                if (_presetsMenuItemHeader != value)
                {
                    _presetsMenuItemHeader = value;
                    RaisePropertyChanged(() => PresetsMenuItemHeader);
                }
            }
        }

        /// <summary>
        /// Caption for the toolbar item, driven by the right panel visibility event rather than by
        /// any toolbar event of its own.
        /// </summary>
        public string ToolbarMenuItemHeader
        {
            get
            {
                return _toolbarMenuItemHeader;
            }
            set
            {
                if (_toolbarMenuItemHeader != value)
                {
                    _toolbarMenuItemHeader = value;
                    RaisePropertyChanged(() => ToolbarMenuItemHeader);
                }
            }
        }

        /// <summary>
        /// Tracks ImageCompareVisibilityChangedEvent; it only reflects state, since CompareCommand
        /// acts through the view menu model.
        /// </summary>
        public bool IsCompareVisible
        {
            get
            {
                return _isCompareVisible;
            }
            set
            {
                if (_isCompareVisible != value)
                {
                    _isCompareVisible = value;
                    RaisePropertyChanged(() => IsCompareVisible);
                }
            }
        }

        /// <summary>
        /// Tracks ClippingVisibilityChangedEvent in the same way as IsCompareVisible.
        /// </summary>
        public bool IsClippingVisible
        {
            get
            {
                return _isClippingVisible;
            }
            set
            {
                if (_isClippingVisible != value)
                {
                    _isClippingVisible = value;
                    RaisePropertyChanged(() => IsClippingVisible);
                }
            }
        }

        /// <summary>
        /// Caption for the item that hides all panels, switched by the PanelsVisibilityChanged
        /// event.
        /// </summary>
        public string AllToolbarMenuItemHeader
        {
            get
            {
                return _allToolbarMenuItemHeader;
            }
            set
            {
                if (_allToolbarMenuItemHeader != value)
                {
                    _allToolbarMenuItemHeader = value;
                    RaisePropertyChanged(() => AllToolbarMenuItemHeader);
                }
            }
        }

        /// <summary>
        /// Computed on each read: the text is translated first and then its placeholder is
        /// replaced. No change notification exists, so a binding picks it up only when it first
        /// reads it.
        /// </summary>
        public string AboutMenuCaption
        {
            get { return "About <AppName>".Translate().ReplaceAppName(); }
        }

        /// <summary>
        /// True when either the primary or the secondary extra plugin permission is granted; for
        /// example, primary off and secondary on still shows the menu.
        /// </summary>
        public bool IsPluginsVisible
        {
            get
            {
                return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ExtraPsPluginsPrimary) ||
                       ApplicationHelper.Instance.IsEnabled(PermissionEnum.ExtraPsPluginsSecondary);
            }
        }

        /// <summary>
        /// Permission checks are evaluated on every read; Init raises PropertyChanged for this and
        /// the next two so that bindings re-read them after construction.
        /// </summary>
        public bool IsLinearGradientMaskVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.LinearMask); }
        }

        public bool IsRadialGradientMaskVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.RadialMask); }
        }

        public bool IsLayersVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.Layers); }
        }

        /// <summary>
        /// Requires the batch permission and no plugin mode; with the permission granted but plugin
        /// mode true, the result is false.
        /// </summary>
        public bool IsBatchVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.Batch) && !IsPluginMode; }
        }

        /// <summary>
        /// All setup lives in Init, so the instance is fully wired once construction returns.
        /// </summary>
        public TopMenuViewModel()
        {
            Init();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command properties below follow one pattern: build on first read, then return the same
        /// instance, so a RaiseCanExecuteChanged wired in Init reaches the command the view is
        /// bound to.
        /// </summary>
        private DelegateCommand _openFilesCommand;
        public DelegateCommand OpenFilesCommand
        {
            get
            {
                return _openFilesCommand ?? (_openFilesCommand = new DelegateCommand(OpenFilesCommandExecute, _fileMenuModel.GetCanOpenFiles));
            }
        }

        /// <summary>
        /// Its can-execute is re-queried in OnNewDocumentCreated, since a new document can change
        /// whether saving is allowed.
        /// </summary>
        private DelegateCommand _saveDocumentCommand;
        public DelegateCommand SaveDocumentCommand
        {
            get
            {
                return _saveDocumentCommand ?? (_saveDocumentCommand = new DelegateCommand(SaveDocumentCommandExecute, _fileMenuModel.GetCanSaveDocument));
            }
        }

        /// <summary>
        /// No can-execute predicate is given, so this command is always enabled; the same holds for
        /// every command below created with a single argument.
        /// </summary>
        private DelegateCommand _addCustomPresetPackCommand;
        public DelegateCommand AddCustomPresetPackCommand
        {
            get
            {
                return _addCustomPresetPackCommand ?? (_addCustomPresetPackCommand = new DelegateCommand(_fileMenuModel.AddCustomPresetPack));
            }
        }

        private DelegateCommand _exitCommand;
        public DelegateCommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new DelegateCommand(_fileMenuModel.Exit));
            }
        }

        /// <summary>
        /// Backed by a field named differently from the property; it shares the document predicate
        /// with PrintCommand, and both are refreshed through the file model's
        /// CanExecuteDocumentCommand.
        /// </summary>
        private DelegateCommand _exportFilesCommand;
        public DelegateCommand ExportCommand
        {
            get
            {
                return _exportFilesCommand ??
                      (_exportFilesCommand = new DelegateCommand(_fileMenuModel.Export, _fileMenuModel.GetCanExecuteDocumentCommand));
            }
        }

        private DelegateCommand _printCommand;
        public DelegateCommand PrintCommand
        {
            get
            {
                return _printCommand ??
                      (_printCommand = new DelegateCommand(_fileMenuModel.Print, _fileMenuModel.GetCanExecuteDocumentCommand));
            }
        }

        /// <summary>
        /// Refreshed through the file model's CanShowPluginInstallViewChanged callback, which Init
        /// assigns.
        /// </summary>
        private DelegateCommand _installPluginCommand;
        public DelegateCommand InstallPluginCommand
        {
            get
            {
                return _installPluginCommand ??
                      (_installPluginCommand = new DelegateCommand(
                          _fileMenuModel.ShowPluginInstallView, _fileMenuModel.GetCanShowPluginInstallView));
            }
        }

        private DelegateCommand _openBatchProcessingCommand;
        public DelegateCommand OpenBatchProcessingCommand
        {
            get
            {
                return _openBatchProcessingCommand ?? (_openBatchProcessingCommand = new DelegateCommand(_fileMenuModel.ShowBatch));
            }
        }

        /// <summary>
        /// The parameter comes from the CommandParameter of a language item built in InitLanguages.
        /// </summary>
        private DelegateCommand<CultureInfo> _selectLanguageCommand;
        public DelegateCommand<CultureInfo> SelectLanguageCommand
        {
            get
            {
                return _selectLanguageCommand ?? (_selectLanguageCommand = new DelegateCommand<CultureInfo>(SelectLanguageCommandExecute));
            }
        }

        private DelegateCommand _showPresetsFolderCommand;
        public DelegateCommand ShowPresetsFolderCommand
        {
            get
            {
                return _showPresetsFolderCommand ?? (_showPresetsFolderCommand = new DelegateCommand(_fileMenuModel.ShowPresetsFolder));
            }
        }

        /// <summary>
        /// Receives the plugin title stored as CommandParameter on each plugin menu item made by
        /// GetPsPluginMenuItem.
        /// </summary>
        private DelegateCommand<string> _usePsPluginCommand;
        public DelegateCommand<string> UsePsPluginCommand
        {
            get
            {
                return _usePsPluginCommand ?? (_usePsPluginCommand = new DelegateCommand<string>(UsePsPluginCommandExecute));
            }
        }

        /// <summary>
        /// Used by the open-file entry inside the other plugins submenu; it asks for a plugin file
        /// instead of a title.
        /// </summary>
        private DelegateCommand _selectPsPluginCommand;
        public DelegateCommand SelectPsPluginCommand
        {
            get { return _selectPsPluginCommand ?? (_selectPsPluginCommand = new DelegateCommand(SelectPsPluginCommandExecute)); }
        }

        /// <summary>
        /// Undo and redo are refreshed by the edit model's history callbacks assigned in Init.
        /// </summary>
        private DelegateCommand _undoHistoryCommand;
        public DelegateCommand UndoHistoryCommand
        {
            get
            {
                return _undoHistoryCommand ??
                      (_undoHistoryCommand = new DelegateCommand(_editMenuModel.UndoInHistory, _editMenuModel.GetCanUndoInHistory));
            }
        }

        private DelegateCommand _redoHistoryCommand;
        public DelegateCommand RedoHistoryCommand
        {
            get
            {
                return _redoHistoryCommand ??
                      (_redoHistoryCommand = new DelegateCommand(_editMenuModel.RedoInHistory, _editMenuModel.GetCanRedoInHistory));
            }
        }


        /// <summary>
        /// Both add-layer commands are refreshed together by OnEnabledAddLayersChanged when the
        /// layers model reports a change.
        /// </summary>
        private DelegateCommand _addAdjustmentLayerCommand;
        public DelegateCommand AddAdjustmentLayerCommand
        {
            get
            {
                return _addAdjustmentLayerCommand ??
                      (_addAdjustmentLayerCommand = new DelegateCommand(_layersMenuModel.AddAdjustmentLayer, _layersMenuModel.GetCanAddAdjustmentLayer));
            }
        }

        /// <summary>
        /// Executes the local AddImageLayerCommandExecute, which shows a file dialog before calling
        /// the layers model.
        /// </summary>
        private DelegateCommand _addImageLayerCommand;
        public DelegateCommand AddImageLayerCommand
        {
            get
            {
                return _addImageLayerCommand ??
                      (_addImageLayerCommand = new DelegateCommand(AddImageLayerCommandExecute, _layersMenuModel.GetCanAddImageLayer));
            }
        }

        /// <summary>
        /// The five tool mode commands are refreshed as a group by OnEnabledToolsChanged.
        /// </summary>
        private DelegateCommand _navigateOnMoveModeCommand;
        public DelegateCommand NavigateOnMoveModeCommand
        {
            get
            {
                return _navigateOnMoveModeCommand ??
                      (_navigateOnMoveModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnMoveMode, _toolsMenuModel.GetCanNavigateOnMoveMode));
            }
        }

        private DelegateCommand _navigateOnBrushModeCommand;
        public DelegateCommand NavigateOnBrushModeCommand
        {
            get
            {
                return _navigateOnBrushModeCommand ??
                      (_navigateOnBrushModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnBrushMode, _toolsMenuModel.GetCanNavigateOnBrushMode));
            }
        }

        private DelegateCommand _navigateOnGradientModeCommand;
        public DelegateCommand NavigateOnGradientModeCommand
        {
            get
            {
                return _navigateOnGradientModeCommand ??
                      (_navigateOnGradientModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnGradientMode, _toolsMenuModel.GetCanNavigateOnGradientMode));
            }
        }

        private DelegateCommand _navigateOnRadialModeCommand;
        public DelegateCommand NavigateOnRadialModeCommand
        {
            get
            {
                return _navigateOnRadialModeCommand ??
                      (_navigateOnRadialModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnRadialMode, _toolsMenuModel.GetCanNavigateOnRadialMode));
            }
        }

        private DelegateCommand _navigateOnCropModeCommand;
        public DelegateCommand NavigateOnCropModeCommand
        {
            get
            {
                return _navigateOnCropModeCommand ??
                      (_navigateOnCropModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnCropMode, _toolsMenuModel.GetCanNavigateOnCropMode));
            }
        }

        /// <summary>
        /// View commands with predicates are refreshed together by OnEnabledViewMenuChanged when
        /// the view model raises EnabledViewsChanged.
        /// </summary>
        private DelegateCommand _fitToScreenCommand;
        public DelegateCommand FitToScreenCommand
        {
            get
            {
                return _fitToScreenCommand ??
                       (_fitToScreenCommand = new DelegateCommand(_viewMenuModel.FitToScreen, _viewMenuModel.GetCanFitToScreen));
            }
        }

        private DelegateCommand _zoom100Command;
        public DelegateCommand Zoom100Command
        {
            get
            {
                return _zoom100Command ??
                       (_zoom100Command = new DelegateCommand(_viewMenuModel.Zoom100, _viewMenuModel.GetCanZoom100));
            }
        }

        private DelegateCommand _zoomInCommand;
        public DelegateCommand ZoomInCommand
        {
            get
            {
                return _zoomInCommand ??
                       (_zoomInCommand = new DelegateCommand(_viewMenuModel.ZoomIn, _viewMenuModel.GetCanZoomIn));
            }
        }

        private DelegateCommand _zoomOutCommand;
        public DelegateCommand ZoomOutCommand
        {
            get
            {
                return _zoomOutCommand ??
                       (_zoomOutCommand = new DelegateCommand(_viewMenuModel.ZoomOut, _viewMenuModel.GetCanZoomOut));
            }
        }

        /// <summary>
        /// Has no predicate, so the refresh in OnEnabledViewMenuChanged leaves it enabled; the
        /// IsCompareVisible check state is updated separately by an event.
        /// </summary>
        private DelegateCommand _compareCommand;
        public DelegateCommand CompareCommand
        {
            get
            {
                return _compareCommand ??
                       (_compareCommand = new DelegateCommand(_viewMenuModel.Compare));
            }
        }

        private DelegateCommand _fullScreenPreviewCommand;
        public DelegateCommand FullScreenPreviewCommand
        {
            get
            {
                return _fullScreenPreviewCommand ??
                       (_fullScreenPreviewCommand = new DelegateCommand(_viewMenuModel.FullScreenView, _viewMenuModel.GetCanFullScreenView));
            }
        }

        /// <summary>
        /// Bound to the all-toolbars item, whose caption AllToolbarMenuItemHeader follows
        /// PanelsVisibilityChanged.
        /// </summary>
        private DelegateCommand _showHidePanelsCommand;
        public DelegateCommand ShowHidePanelsCommand
        {
            get
            {
                return _showHidePanelsCommand ??
                       (_showHidePanelsCommand = new DelegateCommand(_viewMenuModel.HideAllToolbars, _viewMenuModel.GetCanHideAllToolbars));
            }
        }

        private DelegateCommand _showHidePresetsPanelCommand;
        public DelegateCommand ShowHidePresetsPanelCommand
        {
            get
            {
                return _showHidePresetsPanelCommand ??
                       (_showHidePresetsPanelCommand = new DelegateCommand(_viewMenuModel.ShowHidePresetsPanel, _viewMenuModel.GetCanShowHidePresetsPanel));
            }
        }

        private DelegateCommand _showHideRightPanelCommand;
        public DelegateCommand ShowHideRightPanelCommand
        {
            get
            {
                return _showHideRightPanelCommand ??
                       (_showHideRightPanelCommand = new DelegateCommand(_viewMenuModel.ShowHideRightPanel, _viewMenuModel.GetCanShowHideRightPanel));
            }
        }

        private DelegateCommand _showHideLayersPanelCommand;
        public DelegateCommand ShowHideLayersPanelCommand
        {
            get
            {
                return _showHideLayersPanelCommand ??
                       (_showHideLayersPanelCommand = new DelegateCommand(_viewMenuModel.ShowHideLayersPanel, _viewMenuModel.GetCanShowHideLayersPanel));
            }
        }

        /// <summary>
        /// Field name lacks the Command suffix used elsewhere; it behaves like the other lazily
        /// created commands.
        /// </summary>
        private DelegateCommand _showHideHistogramPanel;
        public DelegateCommand ShowHideHistogramPanelCommand
        {
            get
            {
                return _showHideHistogramPanel ??
                       (_showHideHistogramPanel = new DelegateCommand(_viewMenuModel.ShowHideHistogram, _viewMenuModel.GetCanShowHideHistogram));
            }
        }

        /// <summary>
        /// Receives the brush stored on a background item; the check marks are not changed here but
        /// in OnBackgroundColorChanged when the change event arrives.
        /// </summary>
        private DelegateCommand<SolidColorBrush> _backgroundCommand;
        public DelegateCommand<SolidColorBrush> ChangeBackgroundCommand
        {
            get
            {
                return _backgroundCommand ??
                       (_backgroundCommand = new DelegateCommand<SolidColorBrush>(_viewMenuModel.ChangeBackground));
            }
        }

        private DelegateCommand _showHideImageInfoCommand;
        public DelegateCommand ShowHideImageInfoCommand
        {
            get
            {
                return _showHideImageInfoCommand ??
                       (_showHideImageInfoCommand = new DelegateCommand(_viewMenuModel.ShowHideImageInfo, _viewMenuModel.GetCanShowHideImageInfo));
            }
        }

        /// <summary>
        /// Always enabled; IsClippingVisible mirrors the resulting state from its event.
        /// </summary>
        private DelegateCommand _showClippingCommand;
        public DelegateCommand ShowClippingCommand
        {
            get
            {
                return _showClippingCommand ??
                       (_showClippingCommand = new DelegateCommand(_viewMenuModel.ShowClipping));
            }
        }

        /// <summary>
        /// Help and about commands have no predicates and forward straight to the help menu model.
        /// </summary>
        private DelegateCommand _checkForUpdatesCommand;
        public DelegateCommand CheckForUpdatesCommand
        {
            get
            {
                return _checkForUpdatesCommand ??
                       (_checkForUpdatesCommand = new DelegateCommand(_helpMenuModel.CheckForUpdates));
            }
        }

        private DelegateCommand _openUserGuideCommand;
        public DelegateCommand OpenUserGuideCommand
        {
            get
            {
                return _openUserGuideCommand ??
                       (_openUserGuideCommand = new DelegateCommand(_helpMenuModel.OpenUserGuide));
            }
        }

        private DelegateCommand _openVideoTutorialsCommand;
        public DelegateCommand OpenVideoTutorialsCommand
        {
            get
            {
                return _openVideoTutorialsCommand ??
                       (_openVideoTutorialsCommand = new DelegateCommand(_helpMenuModel.OpenVideoTutorials));
            }
        }

        private DelegateCommand _openTelmeniaBlogCommand;
        public DelegateCommand OpenTelmeniaBlogCommand
        {
            get
            {
                return _openTelmeniaBlogCommand ??
                       (_openTelmeniaBlogCommand = new DelegateCommand(_helpMenuModel.OpenTelmeniaBlog));
            }
        }

        private DelegateCommand _openAboutWindowCommand;
        public DelegateCommand OpenAboutWindowCommand
        {
            get
            {
                return _openAboutWindowCommand ??
                       (_openAboutWindowCommand = new DelegateCommand(_helpMenuModel.OpenAboutWindow));
            }
        }

        /// <summary>
        /// The four preset list commands are refreshed by the filters model's callbacks assigned in
        /// Init.
        /// </summary>
        private DelegateCommand _createPresetCommand;
        public DelegateCommand CreatePresetCommand
        {
            get
            {
                return _createPresetCommand ??
                       (_createPresetCommand = new DelegateCommand(_filtersMenuModel.CreatePreset, _filtersMenuModel.GetCanCreatePreset));
            }
        }

        private DelegateCommand _collapseAllCommand;
        public DelegateCommand CollapseAllCommand
        {
            get
            {
                return _collapseAllCommand ??
                       (_collapseAllCommand = new DelegateCommand(_filtersMenuModel.CollapseAll, _filtersMenuModel.GetCanCollapseAll));
            }
        }

        private DelegateCommand _resetAllCommand;
        public DelegateCommand ResetAllCommand
        {
            get
            {
                return _resetAllCommand ??
                       (_resetAllCommand = new DelegateCommand(_filtersMenuModel.ResetAll, _filtersMenuModel.GetCanResetAll));
            }
        }

        private DelegateCommand _expandAllCommand;
        public DelegateCommand ExpandAllCommand
        {
            get
            {
                return _expandAllCommand ??
                       (_expandAllCommand = new DelegateCommand(_filtersMenuModel.ExpandAll, _filtersMenuModel.GetCanExpandeAll));
            }
        }

        /// <summary>
        /// The workspace commands are enabled where the filters items are, by the filters model's
        /// flag, and refreshed with them by OnEnabledWorkspacesChanged. The parameter of
        /// SetWorkspaceCommand is the identifier a workspace item carries.
        /// </summary>
        private DelegateCommand<string> _setWorkspaceCommand;
        public DelegateCommand<string> SetWorkspaceCommand
        {
            get
            {
                return _setWorkspaceCommand ??
                       (_setWorkspaceCommand = new DelegateCommand<string>(_workspacesMenuModel.SetWorkspace, workspaceId => _filtersMenuModel.GetCanExecuteFiltersCommand()));
            }
        }

        private DelegateCommand _saveWorkspaceCommand;
        public DelegateCommand SaveWorkspaceCommand
        {
            get
            {
                return _saveWorkspaceCommand ??
                       (_saveWorkspaceCommand = new DelegateCommand(SaveWorkspaceCommandExecute, _filtersMenuModel.GetCanExecuteFiltersCommand));
            }
        }

        private DelegateCommand _deleteWorkspaceCommand;
        public DelegateCommand DeleteWorkspaceCommand
        {
            get
            {
                return _deleteWorkspaceCommand ??
                       (_deleteWorkspaceCommand = new DelegateCommand(_workspacesMenuModel.DeleteWorkspace, _filtersMenuModel.GetCanExecuteFiltersCommand));
            }
        }

        private DelegateCommand _showWorkspacesFolderCommand;
        public DelegateCommand ShowWorkspacesFolderCommand
        {
            get
            {
                return _showWorkspacesFolderCommand ?? (_showWorkspacesFolderCommand = new DelegateCommand(_fileMenuModel.ShowWorkspacesFolder));
            }
        }

        /// <summary>
        /// Window commands forward straight to the window menu model and are always enabled.
        /// </summary>
        private DelegateCommand _minimizeCommand;
        public DelegateCommand MinimizeCommand
        {
            get
            {
                return _minimizeCommand ??
                       (_minimizeCommand = new DelegateCommand(_windowMenuModel.Minimize));
            }
        }

        private DelegateCommand _zoomCommand;
        public DelegateCommand ZoomCommand
        {
            get
            {
                return _zoomCommand ??
                       (_zoomCommand = new DelegateCommand(_windowMenuModel.Zoom));
            }
        }

        /// <summary>
        /// Account menu commands all forward to the account menu model and have no predicates.
        /// </summary>
        private DelegateCommand _logInCommand;
        public DelegateCommand LogInCommand
        {
            get
            {
                return _logInCommand ?? (_logInCommand = new DelegateCommand(_telmeniaAccountMenuModel.LogIn));
            }
        }

        private DelegateCommand _quickAccessCommand;
        public DelegateCommand QuickAccessCommand
        {
            get
            {
                return _quickAccessCommand ?? (_quickAccessCommand = new DelegateCommand(_telmeniaAccountMenuModel.QuickAccess));
            }
        }

        private DelegateCommand _mySoftwareCommand;
        public DelegateCommand MySoftwareCommand
        {
            get
            {
                return _mySoftwareCommand ?? (_mySoftwareCommand = new DelegateCommand(_telmeniaAccountMenuModel.MySoftware));
            }
        }

        private DelegateCommand _photoContestsCommand;
        public DelegateCommand PhotoContestsCommand
        {
            get
            {
                return _photoContestsCommand ?? (_photoContestsCommand = new DelegateCommand(_telmeniaAccountMenuModel.PhotoContests));
            }
        }

        private DelegateCommand _exclusiveVideosCommand;
        public DelegateCommand ExclusiveVideosCommand
        {
            get
            {
                return _exclusiveVideosCommand ?? (_exclusiveVideosCommand = new DelegateCommand(_telmeniaAccountMenuModel.ExclusiveVideos));
            }
        }

        private DelegateCommand _contactTelmeniaCommand;
        public DelegateCommand ContactTelmeniaCommand
        {
            get
            {
                return _contactTelmeniaCommand ?? (_contactTelmeniaCommand = new DelegateCommand(_telmeniaAccountMenuModel.ContactTelmenia));
            }
        }

        /// <summary>
        /// The three mask commands wrap the mediator's mask commands but use local predicates based
        /// on the current layer.
        /// </summary>
        private DelegateCommand _fillMaskCommand;
        public DelegateCommand FillMaskCommand
        {
            get
            {
                return _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(FillMaskExecute, FillMaskCanExecute));
            }
        }

        private DelegateCommand _copyMaskCommand;
        public DelegateCommand CopyMaskCommand
        {
            get
            {
                return _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(CopyMaskExecute, CopyMaskCanExecute));
            }
        }

        private DelegateCommand _pasteMaskCommand;
        public DelegateCommand PasteMaskCommand
        {
            get
            {
                return _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(PasteMaskExecute, PasteMaskCanExecute));
            }
        }

        /// <summary>
        /// Execution is delegated to the shared mediator, so the actual fill runs wherever that
        /// mask command is implemented.
        /// </summary>
        private void FillMaskExecute()
        {
            _commandMediator.MaskCommands.FillMask.Execute();
        }

        /// <summary>
        /// Reading LayersManager may pull the manager from the current document on first use; a
        /// null current layer disables the item.
        /// </summary>
        private bool FillMaskCanExecute()
        {
            return LayersManager != null && LayersManager.CurrentLayer != null;
        }

        private void CopyMaskExecute()
        {
            _commandMediator.MaskCommands.CopyMask.Execute();
        }

        /// <summary>
        /// Copy additionally needs the current layer to have a mask, so a layer without one leaves
        /// the item disabled while fill and paste stay enabled.
        /// </summary>
        private bool CopyMaskCanExecute()
        {
            return LayersManager != null && LayersManager.CurrentLayer != null && LayersManager.CurrentLayer.Mask != null;
        }

        private void PasteMaskExecute()
        {
            _commandMediator.MaskCommands.PasteMask.Execute();
        }

        /// <summary>
        /// Only a current layer is required; nothing here checks whether there is mask content to
        /// paste.
        /// </summary>
        private bool PasteMaskCanExecute()
        {
            return LayersManager != null && LayersManager.CurrentLayer != null;
        }

        /// <summary>
        /// A new command is returned on every read. Executing it re-queries CopyMaskCommand's
        /// predicate, so the copy item's enabled state follows the current layer's mask each time
        /// the submenu opens.
        /// </summary>
        public DelegateCommand MaskMenuSubMenuOpened
        {
            get
            {
                return new DelegateCommand(CopyMaskCommand.RaiseCanExecuteChanged);
            }
        }

        #region Brush commands

        /// <summary>
        /// Picks the mode command by module: one variant for the deblur module and the DnB variant
        /// for the dream module; in any other module nothing runs.
        /// </summary>
        public void IncreaseBrushSizeExecute()
        {
            if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DeblurModule)
            {
                _modesCommands.IncreaseBrushSize.Execute();
            }
            else if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DreamModule)
            {
                _modesCommands.IncreaseBrushSizeDnB.Execute();

            }
        }

        /// <summary>
        /// Combines the module check with the first variant's predicate, which is the one queried
        /// in both modules.
        /// </summary>
        public bool IncreaseBrushSizeCanExecute()
        {
            return BrushCommandsCanExecute() && _modesCommands.IncreaseBrushSize.CanExecute();
        }

        /// <summary>
        /// Mirrors IncreaseBrushSizeExecute, choosing the decrease command that matches the current
        /// module.
        /// </summary>
        public void DecreaseBrushSizeExecute()
        {
            if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DeblurModule)
            {
                _modesCommands.DescreaseBrushSize.Execute();
            }
            else if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DreamModule)
            {
                _modesCommands.DescreaseBrushSizeDnB.Execute();

            }
        }

        public bool DecreaseBrushSizeCanExecute()
        {
            return BrushCommandsCanExecute() && _modesCommands.DescreaseBrushSize.CanExecute();
        }

        /// <summary>
        /// Softness uses a single mode command regardless of which of the two modules is active.
        /// </summary>
        public void IncreaseBrushSoftnessExecute()
        {
            _modesCommands.IncreaseBrushSoftness.Execute();
        }

        public bool IncreaseBrushSoftnessCanExecute()
        {
            return BrushCommandsCanExecute() && _modesCommands.IncreaseBrushSoftness.CanExecute();
        }

        public void DecreaseBrushSoftnessExecute()
        {
            _modesCommands.DescreaseBrushSoftness.Execute();
        }

        public bool DecreaseBrushSoftnessCanExecute()
        {
            return BrushCommandsCanExecute() && _modesCommands.DescreaseBrushSoftness.CanExecute();
        }

        /// <summary>
        /// Brush items are enabled only in the deblur or dream modules; any other module result
        /// disables all four.
        /// </summary>
        private bool BrushCommandsCanExecute()
        {
            NavigationToViewEnum viewEnum = NavigationManager.Instance.GetCurrentModule();
            return (viewEnum == NavigationToViewEnum.DeblurModule || viewEnum == NavigationToViewEnum.DreamModule);
        }

        /// <summary>
        /// The four brush commands are refreshed with the tool commands in OnEnabledToolsChanged.
        /// </summary>
        private DelegateCommand _increaseBrushSizeCommand;
        public DelegateCommand IncreaseBrushSize
        {
            get
            {
                return _increaseBrushSizeCommand ?? (_increaseBrushSizeCommand = new DelegateCommand(IncreaseBrushSizeExecute, IncreaseBrushSizeCanExecute));
            }
        }

        private DelegateCommand _decreaseBrushSizeCommand;
        public DelegateCommand DecreaseBrushSize
        {
            get
            {
                return _decreaseBrushSizeCommand ?? (_decreaseBrushSizeCommand = new DelegateCommand(DecreaseBrushSizeExecute, DecreaseBrushSizeCanExecute));
            }
        }

        private DelegateCommand _increaseBrushSoftnessCommand;
        public DelegateCommand IncreaseBrushSoftness
        {
            get
            {
                return _increaseBrushSoftnessCommand ?? (_increaseBrushSoftnessCommand = new DelegateCommand(IncreaseBrushSoftnessExecute, IncreaseBrushSoftnessCanExecute));
            }
        }

        private DelegateCommand _decreaseBrushSoftnessCommand;
        public DelegateCommand DecreaseBrushSoftness
        {
            get
            {
                return _decreaseBrushSoftnessCommand ?? (_decreaseBrushSoftnessCommand = new DelegateCommand(DecreaseBrushSoftnessExecute, DecreaseBrushSoftnessCanExecute));
            }
        }

        #endregion

        /// <summary>
        /// Rotate and flip commands are refreshed individually by the image model's callbacks
        /// assigned in Init.
        /// </summary>
        private DelegateCommand _rotateCW;
        public DelegateCommand RotateCW
        {
            get
            {
                return _rotateCW ??
                       (_rotateCW = new DelegateCommand(_imageMenuModel.RotateCW, _imageMenuModel.GetCanRotateCW));
            }
        }

        private DelegateCommand _rotateCCW;
        public DelegateCommand RotateCCW
        {
            get
            {
                return _rotateCCW ??
                       (_rotateCCW = new DelegateCommand(_imageMenuModel.RotateCCW, _imageMenuModel.GetCanRotateCCW));
            }
        }

        private DelegateCommand _flipVertical;
        public DelegateCommand FlipVertical
        {
            get
            {
                return _flipVertical ??
                       (_flipVertical = new DelegateCommand(_imageMenuModel.FlipVertical, _imageMenuModel.GetCanFlipVertival));
            }
        }

        private DelegateCommand _flipHorizontal;
        public DelegateCommand FlipHorizontal
        {
            get
            {
                return _flipHorizontal ??
                       (_flipHorizontal = new DelegateCommand(_imageMenuModel.FlipHorizontal, _imageMenuModel.GetCanFlipHorizontal));
            }
        }

        #endregion

        /// <summary>
        /// Async void because it is a command handler; the title identifies the plugin and the path
        /// is left empty.
        /// </summary>
        private async void UsePsPluginCommandExecute(string pluginTitle)
        {
            await ApplyPsPlugin(pluginTitle, String.Empty);
        }

        /// <summary>
        /// Opens a file dialog filtered to the ".8bf" extension; a result other than OK leaves
        /// everything unchanged, and on OK the path is passed with an empty title.
        /// </summary>
        private async void SelectPsPluginCommandExecute()
        {
            using (var openFileDialog = OpenFileDialogHelper.CreateLoadDialog(ImageFileTypes.GetExtensionFilterForOpenFileDialog(false, new[] { ".8bf" })))
            {
                var result = openFileDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    var fileName = openFileDialog.FileName;
                    await ApplyPsPlugin(String.Empty, fileName);
                }
            }
        }

        /// <summary>
        /// Without a current document nothing is applied. Otherwise it exports through a new
        /// ExtraPluginModel and then rebuilds the plugin menu, so the recent list reflects the
        /// plugin just used.
        /// </summary>
        private async Task ApplyPsPlugin(string pluginTitle, string pluginPath)
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (document == null)
            {
                return;
            }

            var psPluginModel = new ExtraPluginModel(document);
            await psPluginModel.ExportToExtraPlugin(pluginTitle, pluginPath);
            // Runs after the await, on the context captured by the awaiting handler, which here is
            // the UI thread that raised the command.
            InitPlugins();
        }

        #region public properties

        /// <summary>
        /// Read once in Init from the top menu model; it feeds IsBatchVisible.
        /// </summary>
        public bool IsPluginMode
        {
            get { return _isPluginMode; }
            set
            {
                if (_isPluginMode != value)
                {
                    _isPluginMode = value;
                    RaisePropertyChanged(() => IsPluginMode);
                }
            }
        }

        /// <summary>
        /// Set only through OnFileNameChanged when the window model reports a new name.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(() => FileName);
                }
            }
        }

        public ObservableCollection<MenuItem> Languages
        {
            get { return _languages; }
            set
            {
                _languages = value;
                RaisePropertyChanged(() => Languages);
            }
        }

        /// <summary>
        /// The setter exists for binding notification; InitPlugins assigns it only when the
        /// collection is still null.
        /// </summary>
        public ObservableCollection<FrameworkElement> Plugins
        {
            get { return _plugins; }
            set
            {
                _plugins = value;
                RaisePropertyChanged(() => Plugins);
            }
        }

        public ObservableCollection<FrameworkElement> Workspaces
        {
            get { return _workspaces; }
            set
            {
                _workspaces = value;
                RaisePropertyChanged(() => Workspaces);
            }
        }

        #endregion

        /// <summary>
        /// Order matters: models first, then list building, then callback wiring that reads the
        /// command properties and so creates the commands, then event subscriptions.
        /// </summary>
        private void Init()
        {
            // Every command property captures a model method when first read, so all models are
            // created before anything below touches a command.
            _topMenuModel = new TopMenuModel();
            _fileMenuModel = new FileMenuModel();
            _helpMenuModel = new HelpMenuModel();

            _layersMenuModel = new LayersMenuModel();
            _toolsMenuModel = new ToolsMenuModel();
            _editMenuModel = new EditMenuModel();
            _filtersMenuModel = new FiltersMenuModel();
            _workspacesMenuModel = new WorkspacesMenuModel();
            _telmeniaAccountMenuModel = new TelmeniaAccountMenuModel();
            _windowMenuModel = new WindowMenuModel();
            _imageMenuModel = new ImageMenuModel();
            _viewMenuModel = new ViewMenuModel();
            // Assigned through the property so the change is notified when it differs from the
            // default false.
            IsPluginMode = _topMenuModel.IsPluginMode();

            // These properties have no setters; raising them here makes bindings re-read the
            // permissions.
            RaisePropertyChanged(() => IsPluginsVisible);
            RaisePropertyChanged(() => IsLinearGradientMaskVisible);
            RaisePropertyChanged(() => IsRadialGradientMaskVisible);
            RaisePropertyChanged(() => IsLayersVisible);
            // Plugin items are built and then disabled; they stay disabled until the window model
            // reports through ExtraPluginsEnabledChanged.
            InitPlugins();
            SetExtraPluginsEnabled(false);
            InitLanguages();
            InitBackgroundColors();
            InitWorkspaces();
            // Sets the initial captions before any visibility event arrives.
            SetDefaultViewMenuHeaders();

            // Plain assignment replaces any earlier callback, while the document callback below
            // uses += so that both print and export are refreshed by one call.
            _fileMenuModel.CanOpenFilesChanged = OpenFilesCommand.RaiseCanExecuteChanged;
            _fileMenuModel.CanShowPluginInstallViewChanged = InstallPluginCommand.RaiseCanExecuteChanged;
            _fileMenuModel.CanExecuteDocumentCommand += PrintCommand.RaiseCanExecuteChanged;
            _fileMenuModel.CanExecuteDocumentCommand += ExportCommand.RaiseCanExecuteChanged;

            _editMenuModel.CanUndoInHistoryChanged = UndoHistoryCommand.RaiseCanExecuteChanged;
            _editMenuModel.CanRedoInHistoryChanged = RedoHistoryCommand.RaiseCanExecuteChanged;

            // Points at local methods that refresh several commands at once, rather than at a
            // single command's RaiseCanExecuteChanged.
            _layersMenuModel.EnabledAddLayersChanged = OnEnabledAddLayersChanged;

            _toolsMenuModel.EnabledToolsdChanged = OnEnabledToolsChanged;

            // The window model drives both the displayed file name and whether the plugin items
            // are enabled.
            _windowMenuModel.FileNameChanged = OnFileNameChanged;
            _windowMenuModel.ExtraPluginsEnabledChanged = OnExtraPluginsEnabledChanged;

            _filtersMenuModel.CanExecuteCreatePresetCommand = CreatePresetCommand.RaiseCanExecuteChanged;
            _filtersMenuModel.CanExecuteResetAllCommand = ResetAllCommand.RaiseCanExecuteChanged;
            _filtersMenuModel.CanExecuteCollapseAllCommand = CollapseAllCommand.RaiseCanExecuteChanged;
            _filtersMenuModel.CanExecuteExpandAllCommand = ExpandAllCommand.RaiseCanExecuteChanged;
            // The workspace items follow the filters items' flag, so they are refreshed with them.
            _filtersMenuModel.CanExecuteCreatePresetCommand += OnEnabledWorkspacesChanged;
            _workspacesMenuModel.WorkspacesListChanged = InitWorkspaces;

            _imageMenuModel.CanRotateCWChanged = RotateCW.RaiseCanExecuteChanged;
            _imageMenuModel.CanRotateCCWChanged = RotateCCW.RaiseCanExecuteChanged;
            _imageMenuModel.CanFlipHorizontalChanged = FlipHorizontal.RaiseCanExecuteChanged;
            _imageMenuModel.CanFlipVerticalChanged = FlipVertical.RaiseCanExecuteChanged;

            _viewMenuModel.EnabledViewsChanged = OnEnabledViewMenuChanged;

            // The mediator is fetched after the commands are created; the mask and brush handlers
            // read it only when they run.
            _commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _modesCommands = _commandMediator.ModesCommands;
            // Most subscriptions use UI thread delivery with keepSubscriberReferenceAlive false,
            // so Prism holds this view model only weakly.
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread, false);
            // Progress events use Prism's default delivery on the publisher's thread; they only
            // flip TopMenuEnabled.
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
            EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);
            EventContainer.EventInstance.EventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<LayersVisibilityChangedEvent>().Subscribe(OnLayersVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageInfoVisibilityChangedEvent>().Subscribe(OnImageInfoVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Subscribe(OnCompareVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<ClippingVisibilityChangedEvent>().Subscribe(OnClippingVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<PanelsVisibilityChanged>().Subscribe(OnAllToolbarsVisibilityChanged, ThreadOption.UIThread, false);


            // Enabled state is set on the field, so no PropertyChanged is raised for this initial
            // value.
            _topMenuEnabled = true;
        }

        #region Plugins

        /// <summary>
        /// Rebuilds the plugins menu in a fixed order: primary items, recent items, then the other
        /// submenu. For example, two primary titles and no recent ones give item, item, separator,
        /// other.
        /// </summary>
        private void InitPlugins()
        {
            // Keeps the existing collection when there is one, so views bound to it see the Clear
            // and Add changes.
            Plugins = Plugins ?? new ObservableCollection<FrameworkElement>();
            Plugins.Clear();
            var primaryPlugins = GetPrimaryPlugins();
            Plugins.AddRange(primaryPlugins);
            var recentPlugins = GetRecentPlugins();
            Plugins.AddRange(recentPlugins);
            var otherPlugins = GetOtherPlugins();
            Plugins.Add(otherPlugins);
        }

        /// <summary>
        /// Built once from the plugin manager and then returned from the cache, so later rebuilds
        /// re-add the same element instances.
        /// </summary>
        private List<FrameworkElement> GetPrimaryPlugins()
        {
            if (_primaryPluginsMenuItems != null)
            {
                return _primaryPluginsMenuItems;
            }

            _primaryPluginsMenuItems = new List<FrameworkElement>();
            var primaryPlugins = PluginManager.Instance.GetExtraPsPluginsPrimary();
            foreach (var pluginTitle in primaryPlugins)
            {
                _primaryPluginsMenuItems.Add(GetPsPluginMenuItem(pluginTitle));
            }

            // A separator follows the list only when there is at least one primary plugin, so an
            // empty list adds nothing.
            if (primaryPlugins.Count > 0)
            {
                _primaryPluginsMenuItems.Add(new Separator());
            }

            return _primaryPluginsMenuItems;
        }

        /// <summary>
        /// Not cached: each rebuild reads the stored recent list and creates fresh items, so a
        /// newly used plugin appears after ApplyPsPlugin.
        /// </summary>
        private List<FrameworkElement> GetRecentPlugins()
        {
            var recentPlugins = new List<FrameworkElement>();
            var recentPluginsFromStorage = PluginManager.Instance.GetExtraPsPluginsRecent();
            foreach (var pluginTitle in recentPluginsFromStorage)
            {
                recentPlugins.Add(GetPsPluginMenuItem(pluginTitle));
            }

            if (recentPluginsFromStorage.Count > 0)
            {
                recentPlugins.Add(new Separator());
            }

            return recentPlugins;
        }

        /// <summary>
        /// The separator comes before the items here, because these entries follow the open-file
        /// entry inside the submenu.
        /// </summary>
        private List<FrameworkElement> GetSecondaryPlugins()
        {
            if (_secondaryPluginsMenuItems != null)
            {
                return _secondaryPluginsMenuItems;
            }

            _secondaryPluginsMenuItems = new List<FrameworkElement>();
            var secondaryPlugins = PluginManager.Instance.GetExtraPsPluginsSecondary();

            if (secondaryPlugins.Count > 0)
            {
                _secondaryPluginsMenuItems.Add(new Separator());
            }

            foreach (var pluginTitle in secondaryPlugins)
            {
                _secondaryPluginsMenuItems.Add(GetPsPluginMenuItem(pluginTitle));
            }

            return _secondaryPluginsMenuItems;
        }

        /// <summary>
        /// Builds the submenu on first call: the open-file entry first, then the secondary plugin
        /// items; later calls return the same item.
        /// </summary>
        private FrameworkElement GetOtherPlugins()
        {

            if (_otherPluginsMenuItem != null)
            {
                return _otherPluginsMenuItem;
            }

            // Created through the plugin item helper, so it also carries the use-plugin command
            // with the translated header as its parameter.
            _otherPluginsMenuItem = GetPsPluginMenuItem("Other".Translate());
            // Shows a text marker in the gesture column of the item.
            _otherPluginsMenuItem.InputGestureText = ">";

            var openPluginMenuItem = new MenuItem
                {
                    Header = "Open Plugin".Translate(),
                    Command = SelectPsPluginCommand
                };

            _otherPluginsMenuItem.Items.Add(openPluginMenuItem);

            foreach (var item in GetSecondaryPlugins())
            {
                _otherPluginsMenuItem.Items.Add(item);
            }

            return _otherPluginsMenuItem;
        }

        /// <summary>
        /// The title is used both as the visible header and as the command parameter, so the
        /// handler receives exactly the text shown.
        /// </summary>
        private MenuItem GetPsPluginMenuItem(string pluginTitle)
        {
            return new MenuItem
                {
                    Header = pluginTitle,
                    Command = UsePsPluginCommand,
                    CommandParameter = pluginTitle
                };
        }

        /// <summary>
        /// Toggles only the top-level entries of Plugins, including separators and the other
        /// submenu; the submenu's children are not set one by one.
        /// </summary>
        private void SetExtraPluginsEnabled(bool isEnabled)
        {
            foreach (var plugin in Plugins)
            {
                plugin.IsEnabled = isEnabled;
            }
        }
        #endregion

        #region ui help methods

        /// <summary>
        /// One checkable item per available culture; the current culture is checked by Equals, and
        /// each header is the culture's native name with its first letter upper-cased.
        /// </summary>
        private void InitLanguages()
        {
            var selectedCulture = Translator.Instance.GetCurrentCulture();
            Languages = new ObservableCollection<MenuItem>();
            

            foreach (var culture in Translator.Instance.GetCultureInfos())
            {
                Languages.Add(new MenuItem
                {
                    Header = @TranslatorExtension.ToFirstLetterUppercaseString(culture.NativeName),
                    IsChecked = Equals(culture, selectedCulture),
                    Command = SelectLanguageCommand,
                    CommandParameter = culture
                });
            }
        }

        /// <summary>
        /// The check mark compares colour values, not brush references, so a stored brush with the
        /// same colour as a list entry marks it checked.
        /// </summary>
        private void InitBackgroundColors()
        {
            BackgroundColors = new ObservableCollection<MenuItem>();
            BackgroundColorList backgroundColorList = new BackgroundColorList();
            SolidColorBrush selectedBackgroundBrush = CommonSettings.Instance.GetSelectedBackgroundColor();

            foreach (BackgroundColor backgroundColor in backgroundColorList)
            {
                BackgroundColors.Add(new MenuItem()
                {
                    Header = backgroundColor.Name,
                    IsChecked = backgroundColor.Color.Color == selectedBackgroundBrush.Color,
                    Command = ChangeBackgroundCommand,
                    CommandParameter = backgroundColor.Color
                });
            }
        }

        /// <summary>
        /// One item per workspace, applying it to the current layer, then the items that save a
        /// new workspace and delete the current layer's one, and open the folder.
        /// </summary>
        private void InitWorkspaces()
        {
            if (Workspaces == null)
            {
                Workspaces = new ObservableCollection<FrameworkElement>();
            }

            Workspaces.Clear();
            foreach (var workspace in _workspacesMenuModel.GetWorkspaces())
            {
                Workspaces.Add(new MenuItem
                {
                    Header = workspace.Name,
                    Command = SetWorkspaceCommand,
                    CommandParameter = workspace.Identifier
                });
            }

            Workspaces.Add(new Separator());
            Workspaces.Add(new MenuItem { Header = "Save Workspace...".Translate(), Command = SaveWorkspaceCommand });
            Workspaces.Add(new MenuItem { Header = "Delete Workspace".Translate(), Command = DeleteWorkspaceCommand });
            Workspaces.Add(new Separator());
            Workspaces.Add(new MenuItem { Header = "Show Workspaces Folder".Translate(), Command = ShowWorkspacesFolderCommand });
        }

        /// <summary>
        /// Initial captions assume the image info, layers and histogram panels are shown (hide
        /// text) and the presets panel, toolbar and all toolbars are not (show text).
        /// </summary>
        private void SetDefaultViewMenuHeaders()
        {
            ImageInfoItemMenuHeader = _viewMenuModel.HIDE_IMAGEINFO_PANEL;
            LayersPanelItemMenuHeader = _viewMenuModel.HIDE_LAYERS_PANEL;
            HistogramPanelItemMenuHeader = _viewMenuModel.HIDE_HISTOGRAM_PANEL;
            PresetsMenuItemHeader = _viewMenuModel.SHOW_PRESETS_PANEL;
            ToolbarMenuItemHeader = _viewMenuModel.SHOW_TOOLBAR;
            AllToolbarMenuItemHeader = _viewMenuModel.SHOW_ALL_TOOLBARS;
        }

        #endregion

        #region events

        /// <summary>
        /// A null culture is ignored. Otherwise the check marks move to the matching item, the
        /// culture is saved, and a message says the change applies only after a restart.
        /// </summary>
        private void SelectLanguageCommandExecute(CultureInfo culture)
        {
            if (culture == null)
            {
                return;
            }

            CultureInfo selectedCulture = culture;
            foreach (MenuItem menuItem in Languages)
            {
                // Compares each item's stored CultureInfo with the selected one, so exactly the
                // matching item stays checked.
                menuItem.IsChecked = Equals(menuItem.CommandParameter, selectedCulture);
            }

            Translator.Instance.SaveCulture(selectedCulture);
            MessageBox.Show("The language will be changed after you restart the application.".Translate());
        }

        /// <summary>
        /// Replaces both cached managers so later mask checks use the new document, then refreshes
        /// the save command's enabled state.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            LayersManager = document.LayersManager;
            MaskManager = document.MaskManager;
            SaveDocumentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Save's rule is the history panel's, which takes the new step in its own handler of this
        /// event. The menu subscribes before the panel exists, so that handler is queued after this
        /// one, and the re-check is queued behind it.
        /// </summary>
        private void OnHistoryCurrentStepChanged(string step)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(SaveDocumentCommand.RaiseCanExecuteChanged));
        }

        /// <summary>
        /// Called by the layers model; both add-layer items re-query their predicates.
        /// </summary>
        private void OnEnabledAddLayersChanged()
        {
            AddAdjustmentLayerCommand.RaiseCanExecuteChanged();
            AddImageLayerCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Besides the tool modes, the brush and mask items are refreshed too, since their
        /// predicates depend on the module and the current layer.
        /// </summary>
        private void OnEnabledToolsChanged()
        {
            NavigateOnMoveModeCommand.RaiseCanExecuteChanged();
            NavigateOnBrushModeCommand.RaiseCanExecuteChanged();
            NavigateOnGradientModeCommand.RaiseCanExecuteChanged();
            NavigateOnRadialModeCommand.RaiseCanExecuteChanged();
            NavigateOnCropModeCommand.RaiseCanExecuteChanged();
            IncreaseBrushSize.RaiseCanExecuteChanged();
            DecreaseBrushSize.RaiseCanExecuteChanged();
            IncreaseBrushSoftness.RaiseCanExecuteChanged();
            DecreaseBrushSoftness.RaiseCanExecuteChanged();
            FillMaskCommand.RaiseCanExecuteChanged();
            CopyMaskCommand.RaiseCanExecuteChanged();
            PasteMaskCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Refreshes every view command, including CompareCommand, whose lack of a predicate keeps
        /// it enabled.
        /// </summary>
        private void OnEnabledViewMenuChanged()
        {
            FitToScreenCommand.RaiseCanExecuteChanged();
            Zoom100Command.RaiseCanExecuteChanged();
            ZoomInCommand.RaiseCanExecuteChanged();
            ZoomOutCommand.RaiseCanExecuteChanged();
            FullScreenPreviewCommand.RaiseCanExecuteChanged();
            CompareCommand.RaiseCanExecuteChanged();
            ShowHideHistogramPanelCommand.RaiseCanExecuteChanged();
            ShowHideImageInfoCommand.RaiseCanExecuteChanged();
            ShowHidePresetsPanelCommand.RaiseCanExecuteChanged();
            ShowHidePanelsCommand.RaiseCanExecuteChanged();
            ShowHideLayersPanelCommand.RaiseCanExecuteChanged();
            ShowHideRightPanelCommand.RaiseCanExecuteChanged();
        }

        private void OnEnabledWorkspacesChanged()
        {
            SetWorkspaceCommand.RaiseCanExecuteChanged();
            SaveWorkspaceCommand.RaiseCanExecuteChanged();
            DeleteWorkspaceCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Asks the new workspace's name; a cancelled or blank name saves nothing.
        /// </summary>
        private void SaveWorkspaceCommandExecute()
        {
            var name = new SaveWorkspaceView().ShowView();
            if (name != null)
            {
                _workspacesMenuModel.SaveWorkspace(name);
            }
        }

        private void OpenFilesCommandExecute()
        {
            _fileMenuModel.OpenFiles();
        }

        private void SaveDocumentCommandExecute()
        {
            _fileMenuModel.Save();
        }

        /// <summary>
        /// When the user confirms a file, ShowRawIfNecessary runs first; if it returns true the
        /// layer is not added here, otherwise the layers model adds the chosen file.
        /// </summary>
        private void AddImageLayerCommandExecute()
        {
            using (var openFileDialog = OpenFileDialogHelper.CreateOpenFileDialog())
            {
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (Dialog.ShowRawIfNecessary(openFileDialog.FileName))
                    {
                        return;
                    }

                    _layersMenuModel.AddImageLayer(openFileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Callback target for the window model; it goes through the setter so bindings are
        /// notified only on a real change.
        /// </summary>
        private void OnFileNameChanged(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// Forwards the window model's flag to all top-level plugin entries.
        /// </summary>
        private void OnExtraPluginsEnabledChanged(bool isEnabled)
        {
            SetExtraPluginsEnabled(isEnabled);
        }

        /// <summary>
        /// The whole menu stays disabled from ShowProgress until HideProgress; the progress details
        /// are not used.
        /// </summary>
        private void OnShowProgress(ProgressInfo obj)
        {
            TopMenuEnabled = false;
        }

        private void OnHideProgress()
        {
            TopMenuEnabled = true;
        }

        /// <summary>
        /// Rechecks the background items by colour value, so the checked item follows changes made
        /// from anywhere that publishes the event.
        /// </summary>
        private void OnBackgroundColorChanged(SolidColorBrush background)
        {
            foreach (var color in BackgroundColors)
            {
                color.IsChecked = background.Color == (color.CommandParameter as SolidColorBrush).Color;
            }
        }

        private void OnCompareVisibilityChangedEvent(bool state)
        {
            IsCompareVisible = state;
        }


        /// <summary>
        /// In the visibility handlers true means the panel is shown, so the caption offers the hide
        /// text, and false offers the show text.
        /// </summary>
        private void OnHistogramVisibilityChangedEvent(bool state)
        {
            HistogramPanelItemMenuHeader = state
                                     ? _viewMenuModel.HIDE_HISTOGRAM_PANEL
                                     : _viewMenuModel.SHOW_HISTOGRAM_PANEL;
        }

        /// <summary>
        /// A true state selects the hide-all caption, and false restores the show-all caption set
        /// at start-up.
        /// </summary>
        private void OnAllToolbarsVisibilityChanged(bool state)
        {
            AllToolbarMenuItemHeader = state
                                     ? _viewMenuModel.HIDE_ALL_TOOLBARS
                                     : _viewMenuModel.SHOW_ALL_TOOLBARS;
        }

        private void OnClippingVisibilityChangedEvent(bool state)
        {
            IsClippingVisible = state;
        }

        /// <summary>
        /// Same mapping as the histogram handler: the panel is shown, so the caption offers to hide
        /// it.
        /// </summary>
        private void OnImageInfoVisibilityChangedEvent(bool state)
        {
            ImageInfoItemMenuHeader = state
                                          ? _viewMenuModel.HIDE_IMAGEINFO_PANEL
                                          : _viewMenuModel.SHOW_IMAGEINFO_PANEL;
        }

        /// <summary>
        /// Keeps the layers item's caption in step with the panel's visibility.
        /// </summary>
        private void OnLayersVisibilityChangedEvent(bool state)
        {
            LayersPanelItemMenuHeader = state
                                            ? _viewMenuModel.HIDE_LAYERS_PANEL
                                            : _viewMenuModel.SHOW_LAYERS_PANEL;
        }

        /// <summary>
        /// The presets caption starts as the show text and flips on each event.
        /// </summary>
        private void OnPresetsPanelVisibilityChanged(bool state)
        {
            PresetsMenuItemHeader = state
                                        ? _viewMenuModel.HIDE_PRESETS_PANEL
                                        : _viewMenuModel.SHOW_PRESETS_PANEL;
        }

        /// <summary>
        /// The right panel's visibility drives the toolbar caption; true selects the hide text.
        /// </summary>
        private void OnRightPanelVisibilityChanged(bool state)
        {
            ToolbarMenuItemHeader = state
                                        ? _viewMenuModel.HIDE_TOOLBAR
                                        : _viewMenuModel.SHOW_TOOLBAR;
        }
        #endregion
    }
}
