/*
 * Mirrors the editor's layer stack for the panel and turns user actions on it into calls on
 * LayersModel. LayersModel drives every change: its events add, remove, move or rebuild
 * LayerViewModel entries, and they push names, opacity, blend mode, visibility, masks and the
 * selection into them. The view's commands send requests back to the model by layer id. Layers is
 * kept in reverse model order, so the first model layer, the background, sits last. The menus are
 * built once during construction; after that only their check marks, captions, commands and
 * enabled states change as the current layer changes.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Localizer.Helpers;
using MiplWrapper;
using System.Diagnostics;
using Aurora.Layers.DataModels;
using Common.Filters.DataModels;
using Common.Infrastructure.Logics;
using Aurora.Layers.Commands;
using Aurora.Layers.Helpers;
using Aurora.Layers.Models;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Converter;
using System.IO;
using Common.Infrastructure.Mediators;
using Common.Plugin;

namespace Aurora.Layers.ViewModels
{
    /// <summary>
    /// Implementation of logic for layers.
    /// </summary>
    partial class LayersViewModel : ObservableItem
    {
        #region Private fields

        /// <summary>
        /// Image mapping entry that now carries the check mark, kept so the next refresh can clear
        /// it before checking another.
        /// </summary>
        CommonMenuItem _imageMappingMenuItemSelected;

        /// <summary>
        /// Holds the real layer data; every change made here is requested through it and comes back
        /// as one of its events.
        /// </summary>
        LayersModel _layersModel;

        /// <summary>
        /// Backing store for PopupMenuAddLayer, filled once by InitPopupMenuAddLayer.
        /// </summary>
        private ObservableCollection<CommonMenuItem> _popupMenuAddLayer;        

        /// <summary>
        /// Held only to receive LayoutSelectionActiveChanged, which is copied into
        /// IsLayoutSelectionActive.
        /// </summary>
        private LayoutSelectionModel _layoutSelection;

        private bool _isLayoutSelectionActive;

        private bool _isBrushMode;

        /// <summary>
        /// Panel order is the reverse of model order: index 0 is the topmost layer and the last
        /// index is the background layer.
        /// </summary>
        private ObservableCollection<LayerViewModel> _layers;

        private LayerViewModel _currentLayer;

        private ILayout _currentLayout;

        /// <summary>
        /// Children of the blend mode menu item; each non-null ItemData is read as a
        /// MenuItemBlendModeCommandParameters.
        /// </summary>
        private CommonMenuItem[] _blendModeList;

        private BlendModeEnum _blendModeSelected;

        private bool _isShowBlendMode;

        private ObservableCollection<CommonMenuItem> _popupMenuLayerSettings;

        /// <summary>
        /// Its Name is rewritten by UpdateShowHideLayerCommandName whenever visibility or the
        /// current layer changes.
        /// </summary>
        CommonMenuItem _showHideLayerMenuItem;

        private DelegateCommand<object> _setBlendModeCommand;

        /// <summary>
        /// Blend mode entry now checked; UpdateSelectionBlendMode clears it before checking the
        /// entry that matches the current layer.
        /// </summary>
        private CommonMenuItem _blendModeMenuItemSelected;

        private CommonMenuItem _blendModeMenuItem;

        /// <summary>
        /// Children of the image mapping menu item, searched by UpdateSelectionImageMapping for the
        /// entry whose Mode matches the current layer.
        /// </summary>
        CommonMenuItem[] _imageMappingMenuItems;

        private CommonMenuItem _showHideMaskMenuItem;

        /// <summary>
        /// Chooses both the caption and the command of the mask toggle entry; only ExecuteShowMask
        /// and ExecuteHideMask change it.
        /// </summary>
        private bool _isMaskShowed = false;

        /// <summary>
        /// Shared command set passed to every LayerViewModel and used by the add-layer menus.
        /// </summary>
        LayersMenuCommands _layersMenuCommands;

        /// <summary>
        /// Supplies the MaskCommands used by ExecuteShowMask and ExecuteHideMask; it is fetched
        /// once in Init.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        private DelegateCommand<object> _addLayerCommand;

        private DelegateCommand<object> _addImageLayerCommand;

        private DelegateCommand _showMaskCommand;

        private DelegateCommand _hideMaskCommand;

        #endregion

        /// <summary>
        /// Object implementing logic for current class.
        /// </summary>
        public LayersViewModel Instance
        {
            get { return this; }
        }

        /// <summary>
        /// Name of command changed show/hide state of mask.
        /// </summary>
        string ShowHideMaskCommandName 
        {
            get 
            {
                // The caption names the action the next click performs, so it reads Hide while the
                // mask is shown.
                return _isMaskShowed ? "Hide Mask".Translate() : "Show Mask".Translate();
            }
        }

        /// <summary>
        /// Name of command changed show/hide state of layer.
        /// </summary>
        string ShowHideLayerCommandName 
        {
            get 
            {
                // With no current layer the comparison is false, so the caption falls back to Show
                // Layer.
                return CurrentLayer?.LayerEnabled == LayerEnabledEnum.Enabled ? "Hide Layer".Translate() : "Show Layer".Translate();
            }
        }

        /// <summary>
        /// Items of the blend mode sub-menu.
        /// </summary>
        public CommonMenuItem[] BlendModeList
        {
            get
            {
                return _blendModeList;
            }
            set
            {
                // Assigning an equal value is ignored, so bindings are not notified without a
                // change; the popup menu and Layers setters raise on every assignment instead.
                if (_blendModeList == value)
                    return;

                _blendModeList = value;

                RaisePropertyChanged("BlendModeList");
            }
        }

        /// <summary>
        /// Is show blend mode.
        /// </summary>
        public bool IsShowBlendMode
        {
            get
            {
                return _isShowBlendMode;
            }
            set
            {
                if (_isShowBlendMode == value)
                    return;

                _isShowBlendMode = value;

                RaisePropertyChanged("IsShowBlendMode");
            }
        }

        /// <summary>
        /// Selected menu item blend mode.
        /// </summary>
        public BlendModeEnum BlendModeSelected
        {
            get
            {
                return _blendModeSelected;
            }
            set
            {
                if (_blendModeSelected == value)
                    return;

                _blendModeSelected = value;

                RaisePropertyChanged("BlendModeSelected");
                RaisePropertyChanged("BlendModeSelectedName");
            }
        }

        /// <summary>
        /// Selected blend mode's name, as its menu entry shows it.
        /// </summary>
        public string BlendModeSelectedName
        {
            get
            {
                return BlendModeSelected.GetName();
            }
        }

        /// <summary>
        /// Menu items of the current layer.
        /// </summary>
        public ObservableCollection<CommonMenuItem> PopupMenuAddLayer
        {
            get
            {
                return _popupMenuAddLayer;
            }
            set
            {
                _popupMenuAddLayer = value;

                RaisePropertyChanged("PopupMenuAddLayer");
            }
        }

        /// <summary>
        /// Selected layer.
        /// </summary>
        public LayerViewModel CurrentLayer
        {
            get
            {
                return _currentLayer;
            }
            set
            {
                // Only the notification happens here. SelectLayer and OnCurrentLayerChanged
                // refresh the menu check marks and enabled states after they assign this property.
                if (_currentLayer == value)
                    return;

                _currentLayer = value;

                RaisePropertyChanged("CurrentLayer");
            }
        }

        /// <summary>
        /// Specifies if Layout selection has been activated. 
        /// </summary>
        public bool IsLayoutSelectionActive
        {
            get
            {
                return _isLayoutSelectionActive;
            }
            set
            {
                if (_isLayoutSelectionActive == value)
                    return;

                _isLayoutSelectionActive = value;

                RaisePropertyChanged("IsLayoutSelectionActive");
            }
        }
	
		/// <summary>
		/// Is brush tool mode enabled.
		/// </summary>
        public bool IsBrushMode
        {
            get { return _isBrushMode; }
            set
            {
                if (_isBrushMode != value)
                {
                    _isBrushMode = value;
                    RaisePropertyChanged(() => IsBrushMode);
                }
            }
        }

        /// <summary>
        /// UI visibility of layers panel.
        /// </summary>
        public bool IsLayersVisible
        {
            get 
            {
                // Read on every get and has no setter, so bindings see a new value only when
                // RaisePropertyChanged is called for it, as at the end of Init.
                return ApplicationHelper.Instance.IsEnabled(PermissionEnum.LayersPanel);
            }
        }

        /// <summary>
        /// Menu items of the current layer settings.
        /// </summary>
        public ObservableCollection<CommonMenuItem> PopupMenuLayerSettings
        {
            get
            {
                return _popupMenuLayerSettings;
            }
            set
            {
                _popupMenuLayerSettings = value;

                RaisePropertyChanged("PopupMenuLayerSettings");
            }
        }

        ObservableCollection<CommonMenuItem> _layersMainContextMenu;

        /// <summary>
        /// Layers Main Context Menu.
        /// </summary>
        public ObservableCollection<CommonMenuItem> LayersMainContextMenu
        {
            get
            {
                return _layersMainContextMenu;
            }
            set
            {
                _layersMainContextMenu = value;

                RaisePropertyChanged("LayersMainContextMenu");
            }
        }

        /// <summary>
        /// The layers.
        /// </summary>
        public ObservableCollection<LayerViewModel> Layers
        {
            get
            {
                return _layers;
            }
            set
            {
                // UpdateLayers assigns a freshly built collection here, while the add, remove and
                // move handlers edit the existing collection in place.
                _layers = value;

                RaisePropertyChanged("Layers");
            }
        }

        /// <summary>
        /// The current layout.
        /// </summary>
        public ILayout CurrentLayout
        {
            get
            {
                return _currentLayout;
            }
            set
            {
                if (_currentLayout != value)
                {
                    _currentLayout = value;

                    RaisePropertyChanged(() => CurrentLayout);
                }
            }
        }

        /// <summary>
        /// Command which change mask's visible.
        /// </summary>
        DelegateCommand ShowHideMaskCommand
        {
            get
            {
                // Resolved on each read, so the mask menu entry must be given this value again
                // whenever _isMaskShowed flips, as ExecuteShowMask and ExecuteHideMask do.
                return _isMaskShowed ? HideMaskCommand : ShowMaskCommand;
            }
        }

        public DelegateCommand<object> ChangeSelectCommand
        {
            get
            {
                // Created on first use and then reused. A parameter that is not a LayerViewModel
                // becomes null, and SelectLayer ignores it.
                return _changeSelectCommand ??
               (_changeSelectCommand = new DelegateCommand<object>((param) => ChangeSelectCommandExecute(param as LayerViewModel)));
            }
        }

        DelegateCommand<object> _changeSelectCommand;

        public DelegateCommand OpacityChangedCommand
        {
            get { return _opacityChangedCommand ??
                    (_opacityChangedCommand = new DelegateCommand(OpacityChangedCommandExecute)); }
        }

        DelegateCommand _opacityChangedCommand;

        public DelegateCommand PreviewOpacityChangedCommand
        {
            get { return _previewOpacityChangedCommand ??
                    (_previewOpacityChangedCommand = new DelegateCommand(PreviewOpacityChangedCommandExecute)); }
        }

        DelegateCommand _previewOpacityChangedCommand;

        public DelegateCommand<ItemsReorderCommandParameters> MoveLayerCommand
        {
            get { return _moveLayerCommand ??
                    (_moveLayerCommand = new DelegateCommand<ItemsReorderCommandParameters>(MoveLayerCommandExecute)); }
        }

        DelegateCommand<ItemsReorderCommandParameters> _moveLayerCommand;

        public DelegateCommand SelectLayerCommand
        {
            get { return _selectLayerCommand ??
                    (_selectLayerCommand = new DelegateCommand(SelectLayerCommandExecute)); }
        }

        DelegateCommand _selectLayerCommand;

        /// <summary>
        /// Gets command which sets active selected blend mode.
        /// </summary>
        public DelegateCommand<object> SetBlendModeCommand
        {
            get
            {
                return _setBlendModeCommand ??
                (_setBlendModeCommand = new DelegateCommand<object>((mode) => SetBlendModeCommandExecute(mode)));
            }
        }

        /// <summary>
        /// Gets a new instance of <see cref="LayersViewModel"/>
        /// </summary>
        public LayersViewModel()
        {
            Init();
        }

        /// <summary>
        /// Initialize all component.
        /// </summary>
        private void Init()
        {
            // This event comes from the application-wide event aggregator, so it reaches this view
            // model apart from LayersModel's events.
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageMappingModeChanged>().Subscribe(OnImageMappingModeChanged);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _layersModel = new LayersModel();
            // Handlers are attached before the first UpdateLayers, so the panel follows the model
            // from the first build on.
            _layersModel.LayersUpdated += OnLayersUpdated;
            _layersModel.CurrentLayerChanged += OnCurrentLayerChanged;
            _layersModel.CurrentLayoutChanged += OnCurrentLayoutChanged;
            _layersModel.LayerAdded += OnLayerAdded;
            _layersModel.LayerRemoved += OnLayerRemoved;
            _layersModel.LayerMoved += OnLayerMoved;
            _layersModel.LayerOpacityChanged += OnLayerOpacityChanged;
            _layersModel.LayerBlendModeChanged += OnBlendModeChanged;
            _layersModel.LayerEnabledChanged += OnLayerEnabledChanged;
            _layersModel.LayerNameChanged += OnLayerNameChanged;
            _layersModel.LayerMaskChanged += OnLayerMaskChanged;
            _layersModel.CreateLuminosityMask += OnCreateLiminosityMask;

            _layersMenuCommands = LayersMenuHelper.LayerMenuCommands;

            _layoutSelection = new LayoutSelectionModel();
            _layoutSelection.LayoutSelectionActiveChanged += OnLayoutSelectionActiveChanged;

            _layersModel.IsBrushModeChanged += OnIsBrushModeChanged;

            // Order matters here. The add menu needs _layersMenuCommands, UpdateLayers fills
            // Layers before the settings menu reads it, and the main context menu copies the
            // finished settings menu.
            InitPopupMenuAddLayer();

            UpdateLayers();

            InitPopupMenuLayerSettings();

            InitLayersMainContextMenu();

            // IsLayersVisible has no setter, so this notification makes bindings read the
            // permission once setup is done.
            RaisePropertyChanged(() => IsLayersVisible);
        }

        /// <summary>
        /// Initialize Layers Main Context Menu.
        /// </summary>
        private void InitLayersMainContextMenu()
        {
            // The Current Layer entry receives a snapshot array of PopupMenuLayerSettings, so the
            // settings menu must be complete first. Entries added to that collection later do not
            // appear here, but the array holds the same item objects, so caption and state changes
            // still show.
            LayersMainContextMenu = new ObservableCollection<CommonMenuItem>();
            LayersMainContextMenu.Add( LayersMenuHelper.CreateSimpleMenuItem("Add New Adjustment Layer".Translate(), _layersMenuCommands.AddAdjustmentLayerCommand, MenuItemTypeEnum.Enabled, this));
            LayersMainContextMenu.Add(LayersMenuHelper.CreateSimpleMenuItem("Add New Image Layer".Translate(), _layersMenuCommands.AddImageLayerCommand, MenuItemTypeEnum.Enabled, this));
            LayersMainContextMenu.Add(LayersMenuHelper.CreateSeparator());
            CommonMenuItem currentLayer = LayersMenuHelper.CreateSimpleMenuItem("Current Layer".Translate(), null, MenuItemTypeEnum.Enabled, this);
            currentLayer.Children = PopupMenuLayerSettings.ToArray();
            LayersMainContextMenu.Add(currentLayer);
        }

        /// <summary>
        /// Update IsEnabled via Layer status for using in context menu.
        /// </summary>
        private void UpdateMenuItemsType()
        {
            // Requires a non-null CurrentLayer; the only caller, OnCurrentLayerChanged, returns
            // earlier when it is null. A locked layer disables show/hide, delete and rename. The
            // blend entry follows IsShowBlendMode, so UpdateCurrentLayerElements must run first.
            _showHideLayerMenuItem.MenuItemType = CurrentLayer.IsLocked ? MenuItemTypeEnum.Disabled : MenuItemTypeEnum.Enabled;
            _deleteMenuItem.MenuItemType = CurrentLayer.IsLocked ? MenuItemTypeEnum.Disabled : MenuItemTypeEnum.Enabled;
            _renameLayerMenuItem.MenuItemType = CurrentLayer.IsLocked ? MenuItemTypeEnum.Disabled : MenuItemTypeEnum.Enabled;
            _blendModeMenuItem.MenuItemType = IsShowBlendMode ? MenuItemTypeEnum.Enabled : MenuItemTypeEnum.Disabled;
            // Image mapping is offered only for image layers.
            _imageMappingMenuItem.MenuItemType = CurrentLayer.LayerType == LayerTypeEnum.Image ? MenuItemTypeEnum.Enabled : MenuItemTypeEnum.Disabled;
        }

        /// <summary>
        /// Initialize menu for control current layer.
        /// </summary>
        private void InitPopupMenuLayerSettings()
        {
            // Entries are appended in display order, with separators between the groups; each Init
            // method adds its own item to this collection.
            PopupMenuLayerSettings = new ObservableCollection<CommonMenuItem>();

            InitShowHideLayerMenutem();

            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());

            InitDeleteLayerMenuItem();

            InitRenameLayerMenuItem();

            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());

            InitBlendModeMenuItems();

            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());

            InitImageMappingMenuItems();

            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());

            InitMaskMenuItems();
        }

        private void InitMaskMenuItems()
        {
            // Created with the caption and command for the current _isMaskShowed; ExecuteShowMask
            // and ExecuteHideMask replace both later.
            _showHideMaskMenuItem = LayersMenuHelper.CreateSimpleMenuItem(ShowHideMaskCommandName, ShowHideMaskCommand, MenuItemTypeEnum.Enabled, null);
            _maskMenuItem = LayersMenuHelper.CreateMaskMenuItem(this, new CommonMenuItem[] { _showHideMaskMenuItem });
            PopupMenuLayerSettings.Add(_maskMenuItem);
        }

        private void InitBlendModeMenuItems()
        {
            // BlendModeList must be set before the two refresh calls, which search it. Both calls
            // return at once while CurrentLayer is still null, as it is during construction.
            _blendModeMenuItem = LayersMenuHelper.CreateBlendModeMenuItem(MenuItemTypeEnum.Enabled, this);
            BlendModeList = _blendModeMenuItem.Children;
            UpdateCurrentLayerElements();
            UpdateSelectionBlendMode();
            PopupMenuLayerSettings.Add(_blendModeMenuItem);
        }

        private void InitRenameLayerMenuItem()
        {
            _renameLayerMenuItem = LayersMenuHelper.CreateSimpleMenuItem("Rename Layer".Translate(), LayersMenuStaticCommands.RenameLayerCommand, MenuItemTypeEnum.Enabled, this);
            PopupMenuLayerSettings.Add(_renameLayerMenuItem);
        }

        private void InitDuplicateLayerMenuItem()
        {
            _duplicateLayerMenuItem = LayersMenuHelper.CreateSimpleMenuItem("Duplicate Layer".Translate(), _layersMenuCommands.DuplicateLayerCommand, MenuItemTypeEnum.Enabled, this);
            PopupMenuLayerSettings.Add(_duplicateLayerMenuItem);
        }

        private void InitDeleteLayerMenuItem()
        {
            _deleteMenuItem = LayersMenuHelper.CreateSimpleMenuItem("Delete Layer".Translate(),  LayersMenuStaticCommands.DeleteLayerCommand, MenuItemTypeEnum.Enabled, this);
            PopupMenuLayerSettings.Add(_deleteMenuItem);
        }

        private void InitShowHideLayerMenutem()
        {
            _showHideLayerMenuItem = LayersMenuHelper.CreateSimpleMenuItem(ShowHideLayerCommandName, LayersMenuStaticCommands.ChangeLayerEnabledCommand, MenuItemTypeEnum.Enabled, this);
            PopupMenuLayerSettings.Add(_showHideLayerMenuItem);
        }

        CommonMenuItem _deleteMenuItem;
        CommonMenuItem _duplicateLayerMenuItem;
        CommonMenuItem _renameLayerMenuItem;
        CommonMenuItem _imageMappingMenuItem;
        CommonMenuItem _maskMenuItem;

        /// <summary>
        /// Initialize menu items for image mapping.
        /// </summary>
        private void InitImageMappingMenuItems()
        {
            // Null-conditional access is needed because this runs during construction, when no
            // layer is selected yet, so the entry starts disabled.
            MenuItemTypeEnum menuItemType = CurrentLayer?.LayerType == LayerTypeEnum.Image ? MenuItemTypeEnum.Enabled : MenuItemTypeEnum.Disabled;

            _imageMappingMenuItem = LayersMenuHelper.CreateImageMappingMenuItem(this);
            _imageMappingMenuItems = _imageMappingMenuItem.Children;
            _imageMappingMenuItem.MenuItemType = menuItemType;
            PopupMenuLayerSettings.Add(_imageMappingMenuItem);

            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Update selection image mapping mode.
        /// </summary>
        private void UpdateSelectionImageMapping()
        {
            // Only one mapping entry is checked at a time: the previous one is cleared first, then
            // the entry whose Mode equals the current layer's mapping is checked.
            if (_imageMappingMenuItemSelected != null)
                _imageMappingMenuItemSelected.IsChecked = false;

            _imageMappingMenuItemSelected = _imageMappingMenuItems.FirstOrDefault(x =>
            {
                if (x.ItemData != null)
                {
                    // Entries without ItemData never match; only entries carrying a
                    // MenuItemImageMappingCommandParameter are compared.
                    return ((MenuItemImageMappingCommandParameter)x.ItemData).Mode == CurrentLayer?.ImageMapping;
                }

                return false;
            });

            if (_imageMappingMenuItemSelected != null)
                _imageMappingMenuItemSelected.IsChecked = true;

            // The current LayerViewModel then refreshes its own mapping selection as well.
            CurrentLayer?.UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Event handler for change image mapping mode.
        /// </summary>
        void OnImageMappingModeChanged(ImageMappingModes mode)
        {
            // Ignored when nothing is selected. Otherwise the mode is written to the layer view
            // model and the menu check mark follows it.
            if (CurrentLayer == null)
                return;

            CurrentLayer.ImageMapping = mode;

            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Executed, when the command is calls.
        /// </summary>
        private void SetBlendModeCommandExecute(object mode)
        {
            // Proceeds only for a CommonMenuItem whose ItemData is a blend mode parameter, then
            // applies its mode to the current layer. This method changes no check mark itself.
            CommonMenuItem item = mode as CommonMenuItem;

            if (item == null)
                return;

            if (!(item.ItemData is MenuItemBlendModeCommandParameters parameters))
                return;

            CurrentLayer.SetBlendMode(parameters.BlendMode);
        }

        /// <summary>
        /// Initialize a list for popup menu adding layer.
        /// </summary>
        private void InitPopupMenuAddLayer()
        {
            // Assigns the backing field directly, so no PropertyChanged is raised; it runs inside
            // the constructor, before any binding reads the property.
            _popupMenuAddLayer = new ObservableCollection<CommonMenuItem>
            {
                new CommonMenuItem()
                {
                    Name = "Add New Adjustment Layer...".Translate(),
                    Command = _layersMenuCommands.AddAdjustmentLayerCommand,
                    WidthImage = 18,
                    HeightImage = 14,
                    Image = new BitmapImage(new Uri(@"pack://application:,,,/Aurora.Layers;component/Resources/adjustment_icon_selected@2x.png", UriKind.Absolute)),
                    MenuItemType = MenuItemTypeEnum.Enabled
                },

                new CommonMenuItem()
                {
                    Name = "Add New Image Layer...".Translate(),
                    Command = _layersMenuCommands.AddImageLayerCommand,
                    WidthImage = 19,
                    HeightImage = 14,
                    Image = new BitmapImage(new Uri(@"pack://application:,,,/Aurora.Layers;component/Resources/custom_texture_icon_selected@2x.png", UriKind.Absolute)),
                    MenuItemType = MenuItemTypeEnum.Enabled
                },
            };
        }

        /// <summary>
        /// Executed, when the <see cref="OpacityChangedCommand" /> is calls.
        /// </summary>
        private void OpacityChangedCommandExecute()
        {
            // The panel holds opacity as an integer percent while the model takes a fraction, so
            // 75 becomes 0.75. The cast to double keeps this from being integer division, which
            // would give 0.
            if (CurrentLayer != null)
                _layersModel.SetOpacity(CurrentLayer.Id, (double)CurrentLayer.Opacity / 100);
        }

        /// <summary>
        /// Executed, when the <see cref="PreviewOpacityChangedCommand" /> is calls.
        /// </summary>
        private void PreviewOpacityChangedCommandExecute()
        {
            // Same conversion as OpacityChangedCommandExecute, but the value goes to
            // PreviewSetOpacity instead of SetOpacity.
            if (CurrentLayer != null)
                _layersModel.PreviewSetOpacity(CurrentLayer.Id, (double)CurrentLayer.Opacity / 100);
        }

        /// <summary>
        /// Executed, when the <see cref="SelectLayerCommand" /> is calls.
        /// </summary>
        private void SelectLayerCommandExecute()
        {
            // Sends CurrentLayer, however it was set, to the model by id.
            if (CurrentLayer != null)
                _layersModel.SetCurrentLayer(CurrentLayer.Id);
        }

        /// <summary>
        /// Update UI for current layer.
        /// </summary>
        private void UpdateCurrentLayerElements()
        {
            if (CurrentLayer == null)
                return;

            // BlendModeSelected is set only when a menu entry matches the layer's mode; otherwise
            // it keeps its previous value.
            CommonMenuItem currentBlendMode = BlendModeList.FirstOrDefault(x => x.ItemData != null && ((MenuItemBlendModeCommandParameters)x.ItemData).BlendMode == CurrentLayer.BlendMode);
            if (currentBlendMode != null)
                BlendModeSelected = ((MenuItemBlendModeCommandParameters)currentBlendMode.ItemData).BlendMode;

            // The last entry is the background layer, so blend mode is offered for every layer
            // except the background and any locked layer. With [L2, L1, bg], an unlocked L1 gives
            // true and bg gives false.
            IsShowBlendMode = _layers[_layers.Count - 1] != CurrentLayer && !CurrentLayer.IsLocked;
        }

        /// <summary>
        /// Executed, when the <see cref="MoveLayerCommand" /> is calls.
        /// </summary>
        private void MoveLayerCommandExecute(ItemsReorderCommandParameters parameters)
        {
            // Dropping a non-layer item or a locked layer does nothing.
            LayerViewModel item = parameters?.Item as LayerViewModel;

            if (item == null || item.IsLocked)
                return;

            // With no drop target the layer moves over the last entry, the background. A locked
            // target, or the item itself, cancels the move. The panel reorders only when the model
            // raises LayerMoved.
            LayerViewModel movedOver = parameters.MovedOver as LayerViewModel ?? Layers.Last();

            if (item == movedOver)
                return;

            if (movedOver.IsLocked)
                return;

            _layersModel.MoveLayer(item.Id, movedOver.Id);
        }

        /// <summary>
        /// Select layer.
        /// </summary>
        private void SelectLayer(LayerViewModel layer)
        {
            // A null layer is ignored, such as when a lookup in UpdateLayers finds no matching id.
            if (layer == null)
                return;

            // A different layer, or any layer while none is current, becomes current in both the
            // panel and the model, and then the blend mode state is refreshed. Choosing the layer
            // that is already current instead takes its entry, which a rebuilt list has renewed,
            // and asks the model to make the layout with that id current.
            if (CurrentLayer?.Id != layer.Id)
            {
                CurrentLayer = layer;
                _layersModel.SetCurrentLayer(CurrentLayer.Id);
                UpdateCurrentLayerElements();
                UpdateSelectionBlendMode();
                return;
            }

            CurrentLayer = layer;
            _layersModel.SetCurrentLayout(CurrentLayer.Id);
        }

        /// <summary>
        /// Executed, when the <see cref="ChangeSelectCommand" /> is executed.
        /// </summary>
        private void ChangeSelectCommandExecute(LayerViewModel layer)
        {
            SelectLayer(layer);
        }

        /// <summary>
        /// Call, when layers is update.
        /// </summary>
        private void OnLayersUpdated()
        {
            UpdateLayers();
        }

        /// <summary>
        /// Callen when the current layout has been changed.
        /// </summary>
        void OnCurrentLayoutChanged(ILayout currentLayout)
        {
            // Stores the layout and checks brush mode again against its ID.
            CurrentLayout = currentLayout;
	    
            CheckBrushMode(currentLayout.ID);
        }

        private void CheckBrushMode(uint brushLayoutID)
        {
            // Brush mode is on only when the current layer's id equals the given layout id and the
            // model reports brush mode. Every other case clears it, including having no current
            // layer.
            if ((CurrentLayer != null) && (CurrentLayer.Id == brushLayoutID) && _layersModel.IsBrushMode)
            {
                IsBrushMode = true;
            }
            else
            {
                IsBrushMode = false;
            }
        }

        /// <summary>
        /// Update when current layer has changed.
        /// </summary>
        private void OnCurrentLayerChanged(ILayer currentLayer)
        {
            // The panel entry is looked up by id only when it differs from the one already held.
            // If no entry matches, CurrentLayer becomes null and no further refresh runs.
            if (CurrentLayer == null || CurrentLayer.Id != currentLayer.ID)
            {
                CurrentLayer = _layers.FirstOrDefault(x => x.Id == currentLayer.ID);

                UpdateSelectionBlendMode();
            }

            if (CurrentLayer == null)
                return;

            // Order matters: UpdateCurrentLayerElements sets IsShowBlendMode, which
            // UpdateMenuItemsType then reads to enable the blend entry.
            UpdateCurrentLayerElements();

            UpdateShowHideLayerCommandName();

            UpdateSelectionImageMapping();

            UpdateMenuItemsType();
        }

        /// <summary>
        /// Update property name for command ShowHideLayerCommandName
        /// </summary>
        private void UpdateShowHideLayerCommandName()
        {
            if (CurrentLayer == null)
                return;

            // Matches ShowHideLayerCommandName. The menu item keeps whatever caption it was given,
            // so the caption must be written again here.
            _showHideLayerMenuItem.Name = CurrentLayer.LayerEnabled == LayerEnabledEnum.Enabled ? "Hide Layer".Translate() : "Show Layer".Translate();
        }

        /// <summary>
        /// Update, when layer added.
        /// </summary>
        private void OnLayerAdded(ILayer layer, uint afterLayerID)
        {
            if (layer == null)
                return;

            // The third argument is true only for the first model layer in UpdateLayers, so added
            // layers always pass false.
            LayerViewModel newLayerViewModel = new LayerViewModel(layer, _layersMenuCommands, false);

            // The new entry goes at the index of the layer it follows in the model, which in this
            // reversed list puts it directly above that layer. With [L2, L1, bg] and the id of L1,
            // the result is [L2, New, L1, bg]. An unknown id puts the new entry at the top.
            LayerViewModel currentSelectedLayer = _layers.FirstOrDefault(x => x.Id == afterLayerID);
            if (currentSelectedLayer == null)
            {
                _layers.Insert(0, newLayerViewModel);
            }
            else
            {
                int indexAfterNeeded = _layers.IndexOf(currentSelectedLayer);
                _layers.Insert(indexAfterNeeded, newLayerViewModel);
            }

            // Lets bound controls ask again whether deletion is allowed now that the list has
            // changed.
            LayersMenuStaticCommands.DeleteLayerCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Update, when deleting layer.
        /// </summary>
        private void OnLayerRemoved(uint removedLayerID)
        {
            // An id that is not in the panel is ignored; the entry is removed in place without
            // rebuilding the list.
            LayerViewModel deletedLayer = _layers.FirstOrDefault(x => x.Id == removedLayerID);

            if (deletedLayer == null)
                return;

            _layers.Remove(deletedLayer);

            LayersMenuStaticCommands.DeleteLayerCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Update, when changed mask for layer.
        /// </summary>
        private void OnLayerMaskChanged(uint layerID, BitmapSource image)
        {
            // As in the other per-layer handlers, events for ids that are not in the panel are
            // ignored.
            LayerViewModel layer = _layers.FirstOrDefault(x => x.Id == layerID);

            if (layer == null)
                return;

            layer.ImageMask = image;
        }

        /// <summary>
        /// Update, when changed visibility for layer.
        /// </summary>
        private void OnLayerEnabledChanged(uint layerID, LayerEnabledEnum layerEnabled)
        {
            LayerViewModel layer = _layers.FirstOrDefault(x => x.Id == layerID);

            if (layer == null)
                return;

            layer.LayerEnabled = layerEnabled;

            // Only the current layer's visibility drives the show/hide caption.
            if (layer == CurrentLayer)
                UpdateShowHideLayerCommandName();
        }

        /// <summary>
        /// Update, when changed name for layer.
        /// </summary>
        private void OnLayerNameChanged(uint layerID, string name)
        {
            LayerViewModel layer = _layers.FirstOrDefault(x => x.Id == layerID);

            if (layer == null)
                return;

            layer.Name = name;
        }

        /// <summary>
        /// Updates the <see cref="Opacity" />, when changed opacity for layer.
        /// </summary>
        private void OnLayerOpacityChanged(uint layerID, double opacity)
        {
            LayerViewModel layer = _layers.FirstOrDefault(x => x.Id == layerID);

            if (layer == null)
                return;

            // Converts the model's fraction back to the nearest integer percent, so 0.57 stays 57.
            layer.Opacity = (int)Math.Round(opacity * 100);
        }

        /// <summary>
        /// Updates the <see cref="BlendMode" />, when changed selected blend mode.
        /// </summary>
        private void OnBlendModeChanged(uint layerID, BlendModeEnum blendMode)
        {
            LayerViewModel layer = _layers.FirstOrDefault(x => x.Id == layerID);

            if (layer == null)
                return;

            layer.BlendMode = blendMode;

            // Only a change to the current layer touches the menu: the matching entry sets
            // BlendModeSelected, and the check mark moves to it.
            if (CurrentLayer?.Id == layer.Id)
            {
                CommonMenuItem currentBlendMode = null;

                foreach (var blendModeItem in BlendModeList)
                {
                    if (blendModeItem.ItemData != null && ((MenuItemBlendModeCommandParameters)blendModeItem.ItemData).BlendMode == CurrentLayer.BlendMode)
                    {
                        currentBlendMode = blendModeItem;
                        break;
                    }
                }

                if (currentBlendMode != null)
                    BlendModeSelected = ((MenuItemBlendModeCommandParameters)currentBlendMode?.ItemData).BlendMode;

                UpdateSelectionBlendMode();
            }
        }

        /// <summary>
        /// Corrected selected blend mode from current layer.
        /// </summary>
        private void UpdateSelectionBlendMode()
        {
            // Clears the previously checked entry before checking the one that matches the current
            // layer's mode, so at most one blend entry is checked; when none matches, none is
            // checked.
            if (CurrentLayer == null)
                return;

            if (_blendModeMenuItemSelected != null)
                _blendModeMenuItemSelected.IsChecked = false;

            _blendModeMenuItemSelected = BlendModeList.FirstOrDefault(x => x.ItemData != null && ((MenuItemBlendModeCommandParameters)x.ItemData).BlendMode == CurrentLayer.BlendMode);

            if (_blendModeMenuItemSelected != null)
                _blendModeMenuItemSelected.IsChecked = true;
        }

        /// <summary>
        /// Update, when layer moved.
        /// </summary>
        private void OnLayerMoved(uint movedLayerID, uint movedOverLayerID)
        {
            // ObservableCollection.Move removes the item and inserts it again at the target's
            // index. With [A, B, C, D], moving A over C gives [B, C, A, D], and moving D over B
            // gives [A, D, B, C]. If either id is missing from the panel, nothing moves.
            LayerViewModel deletedLayer = _layers.FirstOrDefault(x => x.Id == movedLayerID);

            if (deletedLayer == null)
                return;

            LayerViewModel movedOverLayer = _layers.FirstOrDefault(x => x.Id == movedOverLayerID);

            if (movedOverLayer == null)
                return;

            var oldIndex = _layers.IndexOf(deletedLayer);
            var newIndex = _layers.IndexOf(movedOverLayer);
            Layers.Move(oldIndex, newIndex);
        }

        /// <summary>
        /// When a variable in the <see cref="LayoutSelectionModel" /> has changed.
        /// </summary>
        private void OnLayoutSelectionActiveChanged(bool isLayoutSelectionActive)
        {
            IsLayoutSelectionActive = isLayoutSelectionActive;
        }

        private void OnIsBrushModeChanged()
        {
            // Without a layout there is nothing to compare the current layer against, so brush
            // mode is left as it is.
            if (CurrentLayout == null) { return;  }

            CheckBrushMode(CurrentLayout.ID);
        }

        /// <summary>
        /// Update layers.
        /// </summary>
        private void UpdateLayers()
        {   
            // The selected id is captured first because the rebuild replaces every LayerViewModel.
            uint? currentSelectedLayerID = CurrentLayer?.Id;
            ObservableCollection<LayerViewModel> tempLayers = new ObservableCollection<LayerViewModel>();
            IEnumerable<ILayer> layers = _layersModel.GetLayers();

            if (layers.Any())
            {
                // The model lists the background first; only that entry gets the background flag.
                LayerViewModel backgroundLayer = new LayerViewModel(layers.FirstOrDefault(), _layersMenuCommands, true);

                // In plugin mode the background takes its name from the argument after the first
                // one containing origname. That argument is decoded by EncodingHelper.Base64ToUtf7
                // and reduced to a file name. If no argument follows, the name is left alone.
                if (PluginManager.Instance.IsPluginMode)
                {
                    var commands = Environment.GetCommandLineArgs();
                    var indexOrigname = commands.ToList().FindIndex(a => a.Contains("origname"));

                    if (indexOrigname > -1 && commands.Skip(indexOrigname + 1).Any())
                    {
                        string origname = commands[indexOrigname + 1];
                        backgroundLayer.Name = Path.GetFileName(EncodingHelper.Base64ToUtf7(origname));
                    }
                }

                tempLayers.Insert(0, backgroundLayer);
            }

            // Each later layer is inserted at index 0, which reverses model order: model [bg, L1,
            // L2] becomes [L2, L1, bg]. With no layers, Skip yields nothing and the list stays
            // empty.
            foreach (var layer in layers.Skip(1))
            {
                tempLayers.Insert(0, new LayerViewModel(layer, _layersMenuCommands, false));
            }

            // The new collection replaces the old one in a single assignment, raising one Layers
            // change.
            Layers = tempLayers;

            // Selection is restored by id through SelectLayer. An id that no longer exists gives
            // null, which SelectLayer ignores.
            if (currentSelectedLayerID != null)
            {
                LayerViewModel layer = tempLayers.FirstOrDefault(x => x.Id == currentSelectedLayerID);
                SelectLayer(layer);
            }
        }

        private void OnCreateLiminosityMask(uint layerId)
        {
            // Passes the model's luminosity mask request back to the model's
            // AddLuminosityMaskToLayer for the same layer id.
            _layersModel.AddLuminosityMaskToLayer(layerId);
        }

        /// <summary>
        /// Show mask.
        /// </summary>
        private void ExecuteShowMask()
        {
            // The flag is set before the caption and command are read back, because both
            // properties derive from it; the entry then offers the opposite action.
            _mediatorContainer.MaskCommands.ShowMask.Execute();

            _isMaskShowed = true;

            _showHideMaskMenuItem.Name = ShowHideMaskCommandName;
            _showHideMaskMenuItem.Command = ShowHideMaskCommand;
        }

        /// <summary>
        /// Hide mask.
        /// </summary>
        private void ExecuteHideMask()
        {
            _mediatorContainer.MaskCommands.HideMask.Execute();

            // Same steps as ExecuteShowMask in reverse: hide through the mediator, clear the flag,
            // then refresh the entry's caption and command.
            _isMaskShowed = false;

            _showHideMaskMenuItem.Name = ShowHideMaskCommandName;
            _showHideMaskMenuItem.Command = ShowHideMaskCommand;
        }
    }
}
