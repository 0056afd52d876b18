/*
 * Keeps one view model per filter in the current layer's group and serves the panel menu: reset
 * all, collapse all, expand all and save as a look. A FiltersGroupModel created in Init reports
 * group, filter, effect and mask changes through delegates. Each change is matched to a view model
 * by filter ID or filter type and applied there, while a whole-group change rebuilds the list and
 * reinitialises the extra-filters view model. Reorders and preset saves use the current document's
 * services, which are picked up whenever the current layer's group changes. The class also sets
 * the colour-picker actions on the shared mediator and forwards the HSL view switches. The menu's
 * first entry adds a filter of the catalogue, while the current layer can take another.
 */
using Aurora.Core.Documents;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Factories;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.Filters;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Services;
using Common.Filters.DataModels;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Common.PresetsList.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Aurora.Filters.ViewModels
{
    public class FiltersGroupViewModel : ObservableItem
    {
        /// <summary>
        /// Its active-changed event keeps IsLayoutSelectionActive and the group model's
        /// IsFilterSelectionEnabled in step with each other.
        /// </summary>
        private LayoutSelectionModel _layoutSelection;

        #region properties

        private bool _isLayoutSelectionActive;
        /// <summary>
        /// The setter raises a change on every set, even when the value is unchanged.
        /// </summary>
        public bool IsLayoutSelectionActive
        {
            get
            {
                return _isLayoutSelectionActive;
            }
            set
            {
                _isLayoutSelectionActive = value;
                RaisePropertyChanged(() => IsLayoutSelectionActive);
            }
        }
        #endregion
        /// <summary>
        /// A single dialog view model is reused for every save-as-look request.
        /// </summary>
        private CreateNewUserPresetViewModel _newPresetViewModel;

        /// <summary>
        /// Built once in Init, before the group model exists. Each entry's command property creates
        /// its command lazily on first use.
        /// </summary>
        private ObservableCollection<CommonMenuItem> _popupMenuFilter;
        public ObservableCollection<CommonMenuItem> PopupMenuFilter
        {
            get
            {
                return _popupMenuFilter;
            }
            set
            {
                _popupMenuFilter = value;
                RaisePropertyChanged(() => PopupMenuFilter);
            }
        }

        #region commands

        private DelegateCommand<ItemsReorderCommandParameters> _moveFilterCommand;
        public DelegateCommand<ItemsReorderCommandParameters> MoveFilterCommand
        {
            get
            {
                if (_moveFilterCommand == null)
                {
                    // The parameter is passed on unchecked. The executed method ignores a null
                    // parameter and any item that is not a filter view model.
                    _moveFilterCommand = new DelegateCommand<ItemsReorderCommandParameters>(param =>
                        {
                            MoveFilterCommandExecute(param);
                            return;
                        }
                    );
                }
                return _moveFilterCommand;
            }
        }

        private DelegateCommand<CommonMenuItem> _addFilterCommand;
        /// <summary>
        /// Adds the catalogue filter an add-filter entry stands for to the current layer. It can
        /// run while the current layer takes another filter.
        /// </summary>
        public DelegateCommand<CommonMenuItem> AddFilterCommand => _addFilterCommand ?? (_addFilterCommand =
            new DelegateCommand<CommonMenuItem>(AddFilterCommandExecute, item => _filterService?.CanAddFilter() == true));

        private DelegateCommand _resetAllFiltersCommand;
        public DelegateCommand ResetAllFiltersCommand
        {
            get
            {
                if (_resetAllFiltersCommand == null)
                {
                    _resetAllFiltersCommand = new DelegateCommand(ResetAllFiltersCommandExecute);
                }
                return _resetAllFiltersCommand;
            }
        }

        private DelegateCommand _createNewPresetCommand;
        public DelegateCommand ShowCreateNewPresetWindowCommand
        {
            get
            {
                if (_createNewPresetCommand == null)
                {
                    _createNewPresetCommand = new DelegateCommand(CreateNewPresetCommandExecute);
                }
                return _createNewPresetCommand;
            }
        }

        private DelegateCommand _collapseAllFiltersCommand;
        /// <summary>
        /// The command is created on first read and then cached through the null-coalescing
        /// assignment.
        /// </summary>
        public DelegateCommand CollapseAllFiltersCommand => _collapseAllFiltersCommand ?? (_collapseAllFiltersCommand = new DelegateCommand(CollapseAllCommandExecute));

        private DelegateCommand _expandAllFiltersCommand;
        public DelegateCommand ExpandAllFiltersCommand => _expandAllFiltersCommand ?? (_expandAllFiltersCommand = new DelegateCommand(ExpandAllCommandExecute));

        #endregion

        private FiltersGroupModel _filtersGroupModel;
        /// <summary>
        /// Null until the first group change for the current layer sets it from the current
        /// document. The same holds for _presetsService.
        /// </summary>
        private FiltersService _filterService;
        private PresetsService _presetsService;

        /// <summary>
        /// Replaced with a new collection on every group reinit rather than edited in place.
        /// </summary>
        private ObservableCollection<BaseFilterViewModel> _filters;

        private ICommonCommandMediatorContainer _mediator;

        private ExtraFiltersViewModel _extraFiltersViewModel;
        public ExtraFiltersViewModel ExtraFiltersViewModel
        {
            get { return _extraFiltersViewModel; }
            set
            {
                if (value != _extraFiltersViewModel)
                {
                    _extraFiltersViewModel = value;
                    RaisePropertyChanged(() => ExtraFiltersViewModel);
                }
            }
        }

        public ObservableCollection<BaseFilterViewModel> Filters
        {
            get { return _filters; }
            // The setter notifies even when the same collection is assigned, so bindings always
            // re-read the list.
            set
            {
                if (value != _filters)
                {
                    _filters = value;
                }
                RaisePropertyChanged(() => Filters);
            }
        }

        public FiltersGroupViewModel()
        {
            Init();
        }

        private void Init()
        {
            InitFilterMenu();
            _filtersGroupModel = new FiltersGroupModel();
            // Delegates are assigned, not added, so this view model becomes the model's only
            // handler for each callback.
            _filtersGroupModel.FiltersGroupChanged = new Action<uint, IFiltersGroupDTO>(OnFiltersGroupChanged);
            _filtersGroupModel.FilterUpdated = new Action<IFilterDTO>(OnFilterUpdated);
            _filtersGroupModel.FilterChanged = new Action<IFilterDTO>(OnFilterChanged);
            _filtersGroupModel.EffectUpdated = new Action<uint, uint, IEffectDTO>(OnEffectUpdated);
            _filtersGroupModel.FilterMaskChanged = new Action<uint, BitmapSource>(OnFilterMaskChanged);
            _filtersGroupModel.ReinitFiltersGroup = new Action<IFiltersGroupDTO>(OnReinitFiltersGroup);
            // Copies the current flag once. Later changes reach the model through
            // OnLayoutSelectionActiveChanged.
            _filtersGroupModel.IsFilterSelectionEnabled = IsLayoutSelectionActive;
            _filtersGroupModel.CreateNewPreset = CreateNewPresetCommandExecute;
            _filtersGroupModel.CollapseAll = OnCollapseAll;
            _filtersGroupModel.ExpandAll = OnExpandAll;
            _filtersGroupModel.ResetAll = ResetAllFiltersCommandExecute;
            _filtersGroupModel.HSLSetHueVisible = OnHSLSetHueVisible;
            _filtersGroupModel.HSLSetSaturationVisible = OnHSLSetSaturationVisible;
            _filtersGroupModel.HSLSetLuminanceVisible = OnHSLSetLuminanceVisible;
            _layoutSelection = new LayoutSelectionModel();
            _layoutSelection.LayoutSelectionActiveChanged += OnLayoutSelectionActiveChanged;
            _newPresetViewModel = new CreateNewUserPresetViewModel();

            // Created only after the model is wired, and given the same model, so both view models
            // see one group.
            ExtraFiltersViewModel = new ExtraFiltersViewModel(_filtersGroupModel);

            _mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Assigned on the shared mediator, so the picker tool calls the most recently created
            // instance.
            _mediator.ToolsCommands.ColorPicker.ActionExecute = NavigateToPickerMode;
            _mediator.ToolsCommands.ColorPicker.FunctionCanExecute = GetCanNavigateToPickerMode;
        }

        private void InitFilterMenu()
        {
            // Separators take an empty label and no command. Labels go through the translator when
            // the menu is built.
            PopupMenuFilter = new ObservableCollection<CommonMenuItem>();
            PopupMenuFilter.Add(new CommonMenuItem(TranslatorExtension.Translate("Add Filter"), MenuItemTypeEnum.Simple) { Children = GetAddFilterMenu() });
            PopupMenuFilter.Add(new CommonMenuItem("", MenuItemTypeEnum.Separator));
            PopupMenuFilter.Add(new CommonMenuItem(TranslatorExtension.Translate("Reset All"), ResetAllFiltersCommand, MenuItemTypeEnum.Simple));
            PopupMenuFilter.Add(new CommonMenuItem("", MenuItemTypeEnum.Separator));
            PopupMenuFilter.Add(new CommonMenuItem(TranslatorExtension.Translate("Collapse All"), CollapseAllFiltersCommand, MenuItemTypeEnum.Simple));
            PopupMenuFilter.Add(new CommonMenuItem(TranslatorExtension.Translate("Expand All"), ExpandAllFiltersCommand, MenuItemTypeEnum.Simple));
            PopupMenuFilter.Add(new CommonMenuItem("", MenuItemTypeEnum.Separator));
            PopupMenuFilter.Add(new CommonMenuItem(TranslatorExtension.Translate("Save Filters as Aurora HDR Look..."), ShowCreateNewPresetWindowCommand, MenuItemTypeEnum.Simple));
        }
        
        /// <summary>
        /// One sub-menu per catalogue category, leaving out those hidden for the add-filters panel,
        /// with an entry for each of its filters.
        /// </summary>
        private CommonMenuItem[] GetAddFilterMenu()
        {
            return AppStorages.FiltersInfo.CategoryInfo.Where(category => !category.IsHiddenForAddFiltersPanel).Select(category =>
                new CommonMenuItem(category.Name, MenuItemTypeEnum.Simple)
                {
                    Children = category.AdjustmentLayersInfo.Select(filter =>
                        new CommonMenuItem(filter, filter.Name, AddFilterCommand, MenuItemTypeEnum.Simple, null)).ToArray()
                }).ToArray();
        }

        private void AddFilterCommandExecute(CommonMenuItem item)
        {
            AdjustmentLayerInfo filter = (AdjustmentLayerInfo)item.ItemData;
            _filterService.AddFilter(filter.Identifier, filter.Name);
        }

        private void CreateNewPresetCommandExecute()
        {
            // The dialog receives the presets service stored by the last group change that matched
            // the current layer.
            _newPresetViewModel.ShowWindow(_presetsService);
        }

        private void MoveFilterCommandExecute(ItemsReorderCommandParameters parameters)
        {
            if (parameters == null)
            {
                return;
            }

            BaseFilterViewModel movingItem = parameters.Item as BaseFilterViewModel;
            if (movingItem == null)
            {
                return;
            }

            BaseFilterViewModel movedOverItem = parameters.MovedOver as BaseFilterViewModel;
            if (movedOverItem == null)
            {
                // When nothing is under the drop point, the move is treated as a drop over the
                // last filter in the list.
                movedOverItem = Filters.Last();
            }

            // Dropping an item onto itself does nothing.
            if (movingItem == movedOverItem)
            {
                return;
            }

            // Only the service is asked to reorder, using the two filters' DTOs. The local Filters
            // collection is not touched here.
            _filterService.ReorderFilter(movingItem.GetModel().GetDTO(), movedOverItem.GetModel().GetDTO());
        }

        private void OnFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup)
        {
            // If there is no document, layers manager or current layer, the change is ignored.
            ILayer currentLayer = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.LayersManager?.CurrentLayer;
            if (currentLayer == null)
            {
                return;
            }

            // Changes for any other layer are dropped, so the panel only reflects the current
            // layer.
            if (currentLayer.ID != idLayer)
            {
                return;
            }

            // Both services are re-read from the current document on each change, so they follow
            // document switches.
            _filterService      = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.FiltersService;
            _presetsService     = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.PresetsService;
            AddFilterCommand.RaiseCanExecuteChanged();

            OnReinitFiltersGroup(filtersGroup);
            UpdateFiltersMask(filtersGroup);
        }

        private void OnReinitFiltersGroup(IFiltersGroupDTO filtersGroup)
        {
            // Every filter in the group gets a fresh factory-built view model, in the group's own
            // order. The extra panel is then reinitialised from the same group.
            List<IFilterDTO> filters = filtersGroup != null ? filtersGroup.Filters.ToList() : new List<IFilterDTO>();
            this.Filters = new ObservableCollection<BaseFilterViewModel>(filters.Select(filter =>
            {
                return FactoryFilters.GetFilter(_filtersGroupModel, filter, AuroraImageDocumentContainer.Instance.CurrentImageDocument);
            }).ToList()
            );

            ExtraFiltersViewModel.OnReinitFiltersGroup(filtersGroup);
        }
        
        /// <summary>
        /// Updates the existing view models in place instead of rebuilding them. Each group filter
        /// is matched to the first view model with the same filter type, so when two filters share
        /// a type only the first view model is refreshed. The extra panel is refreshed only if it
        /// already holds a view model.
        /// </summary>
        private void SetModels(IFiltersGroupDTO filtersGroup)
        {
            if (this.Filters == null)
            {
                return;
            }
            
            foreach (IFilterDTO filter in filtersGroup.Filters)
            {
                BaseFilterViewModel filterViewModel = null;
                filterViewModel = this.Filters.FirstOrDefault(x => x.GetModel().GetDTO().FilterType == filter.FilterType);

                if (filterViewModel != null)
                {
                    filterViewModel.GetModel().SetDTO(filter);
                }
            }

            if (ExtraFiltersViewModel.GetFilterViewModel() != null)
            {
                ExtraFiltersViewModel.OnReinitFiltersGroup(filtersGroup);
            }                
        }

        private void OnLayoutSelectionActiveChanged(bool isLayoutSelectionActive)
        {
            // The flag is stored on this view model even when the group model is null.
            IsLayoutSelectionActive = isLayoutSelectionActive;

            if (_filtersGroupModel != null)
            {
                _filtersGroupModel.IsFilterSelectionEnabled = isLayoutSelectionActive;
            }
        }
        
        private void OnFilterUpdated(IFilterDTO filter)
        {
            // The ID lookup covers the lens-correction view model, the top-level filters and their
            // sub-filters. Unknown IDs are ignored.
            BaseFilterViewModel filterViewModel = GetFilterViewModel(filter.ID);
            if (filterViewModel == null)
            {
                return;
            }
            
            filterViewModel.GetModel().SetDTO(filter);
            // The DTO is replaced first so that UpdateFilter reads the new values.
            filterViewModel.UpdateFilter();
        }
        
        /// <summary>
        /// A filter switched on or off or given another amount, from the panel or the history,
        /// refreshes its row, whose model already holds the document's filter.
        /// </summary>
        private void OnFilterChanged(IFilterDTO filter)
        {
            GetFilterViewModel(filter.ID)?.UpdateFilter();
        }

        private void OnEffectUpdated(uint idLayer, uint idFilter, IEffectDTO effect)
        {
            if (_filtersGroupModel == null)
            {
                return;
            }
            
            BaseFilterViewModel filterViewModel = GetFilterViewModel(idFilter);
            if (filterViewModel == null)
            {
                return;
            }
            
            if (effect != null)
            {
                // The effect is matched on both parameter name and effect name. If nothing
                // matches, the value is dropped but the filter still refreshes.
                IEffectModel effectModel = filterViewModel.GetModel().Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName);
                effectModel?.SetVisualValue(effect.Value);
            }
            
            filterViewModel.UpdateFilter();
        }

        /// <summary>
        /// Checks the extra panel first, then each filter in list order. On a match against a
        /// filter's SubFilters, it returns the owning top-level view model. It returns null when no
        /// filter matches.
        /// </summary>
        private BaseFilterViewModel GetFilterViewModel(uint idFilter)
        {
            if (_filtersGroupModel == null)
            {
                return null;
            }
            
            BaseFilterViewModel extraFilterViewModel = ExtraFiltersViewModel.GetFilterViewModel();
            if (extraFilterViewModel != null && extraFilterViewModel.GetModel().GetDTO().ID == idFilter)
            {
                return extraFilterViewModel;
            }
            
            foreach (BaseFilterViewModel filterViewModel in Filters)
            {
                if (filterViewModel.GetModel().GetDTO().ID == idFilter)
                {
                    return filterViewModel;
                }
                
                if (filterViewModel.GetModel().GetDTO().SubFilters?.FirstOrDefault(x => x.ID == idFilter) != null)
                {
                    return filterViewModel;
                }
            }
            
            return null;
        }

        private void OnFilterMaskChanged(uint idFilter, BitmapSource image)
        {
            if (_filtersGroupModel == null)
            {
                return;
            }

            // Dodgeburn is a special case.
            BaseFilterViewModel filterViewModel = Filters.FirstOrDefault(x => x.GetModel().GetDTO().ID == idFilter);
            // A mask whose ID belongs to a top-level filter is stored on that view model. Any
            // other ID goes to the dodge-and-burn check.
            if (filterViewModel != null)
            {
                filterViewModel.ImageMask = image;
                filterViewModel.UpdateFilter();
            }
            else
            {  
                FilterDodgeBurnMaskChanged(idFilter, image);
            }
        }

        /// <summary>
        /// Only the first DodgeBurn-type view model is checked, and it is refreshed only when the
        /// ID is that of its brush filter. The image itself is not stored.
        /// </summary>
        private void FilterDodgeBurnMaskChanged(uint idFilter, BitmapSource image)
        {
            BaseFilterViewModel filterViewModel = Filters.FirstOrDefault(x => x.GetModel().GetDTO().FilterType == Common.Infrastructure.Enums.Filters.DodgeBurn);
            if (filterViewModel == null)
            {
                return;
            }

            DodgeBurn dodgeBurn = filterViewModel.GetModel() as DodgeBurn;
            if (dodgeBurn == null)
            {
                return;
            }

            if (dodgeBurn.GetBrushFilter().ID == idFilter)
            {
                filterViewModel.UpdateFilter();
            }
        }

        private void UpdateFiltersMask(IFiltersGroupDTO filtersGroup)
        {
        }

        private void OnCollapseAll()
        {
            // ToList is needed to use List.ForEach, and the loop runs over a snapshot of the
            // collection.
            _filters?.ToList().ForEach(x => { x.SetIsShowFilter(false); });
        }

        private void OnExpandAll()
        {
            _filters?.ToList().ForEach(x => { x.SetIsShowFilter(true); });
        }

        internal void ResetAllFiltersCommandExecute()
        {
            ILayer currentLayer = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.LayersManager?.CurrentLayer;
            if (currentLayer == null)
            {
                return;
            }

            // Each filter is batch-reset first. The group model then resets the whole group under
            // the current layer's name.
            foreach (BaseFilterViewModel filterViewModel in this.Filters)
            {
                filterViewModel.GetModel().BatchReset();
            }

            _filtersGroupModel.ResetAllFilters(currentLayer.Name);
        }

        private void CollapseAllCommandExecute()
        {
            OnCollapseAll();
        }

        private void ExpandAllCommandExecute()
        {
            OnExpandAll();
        }

        /*
         * HSL FILTER S-L-H EVENT CALLBACKS
         */
        private BaseFilterViewModel _hslFilter;

        /// <summary>
        /// Looked up again on every HSL callback, so it follows the current list. It is null when
        /// the layer has no HSL filter, and the null-conditional then skips the call.
        /// </summary>
        private void UpdateHslFilter()
        {
            _hslFilter = this._filters.FirstOrDefault(f => f.GetModel().GetDTO().FilterType == Common.Infrastructure.Enums.Filters.HSL);
        }

        private void OnHSLSetHueVisible()
        {
            UpdateHslFilter();
            ((HSL)_hslFilter?.GetModel())?.SetHueVisible();
        }

        private void OnHSLSetSaturationVisible()
        {
            UpdateHslFilter();
            ((HSL)_hslFilter?.GetModel())?.SetSaturationVisible();
        }

        private void OnHSLSetLuminanceVisible()
        {
            UpdateHslFilter();
            ((HSL)_hslFilter?.GetModel())?.SetLuminanceVisible();
        }

        private void NavigateToPickerMode()
        {
            // Toggles picker mode. From picker mode it returns to Edit; otherwise it announces the
            // HDR basic filter to the model and opens picker mode. The check box is set to the new
            // state, and nothing happens if the list has no HDRBasicViewModel.
            HDRBasicViewModel hdrbasicViewModel = _filters.FirstOrDefault(f => f is HDRBasicViewModel) as HDRBasicViewModel;
            if (hdrbasicViewModel == null) return;
            bool isPickerEnabled = NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.PickerModule;
            hdrbasicViewModel.IsShowPickerChecked = !isPickerEnabled;

            if(isPickerEnabled)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Edit);
            }
            else
            {
                // The model is told which filter the picker serves before the navigation happens.
                _filtersGroupModel.RaisePickerFilterChanged(hdrbasicViewModel.GetModel().GetDTO());
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.PickerModule);
            }
        }

        /// <summary>
        /// Available only in the Edit or picker module, and only while the list holds an HDR basic
        /// filter. From any other module it returns false.
        /// </summary>
        private bool GetCanNavigateToPickerMode()
        {
            NavigationToViewEnum isPickerEnabled = NavigationManager.Instance.GetCurrentModule();
            if (_filters!= null && _filters.Any(f => f is HDRBasicViewModel))
            {
                return isPickerEnabled == NavigationToViewEnum.Edit || isPickerEnabled == NavigationToViewEnum.PickerModule;
            }
            return false;
        }
    }
}
