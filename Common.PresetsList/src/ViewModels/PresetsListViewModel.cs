/*
 * Keeps the shown preset list, its selection and its empty-list message in step with a
 * PresetsListModel built from the processing settings. The model drives the list through events: a
 * New update rebuilds the items for a group, preview updates add single presets, and delete,
 * select and amount events remove, select or rescale one item. Set, next and previous requests
 * from the shared command mediator move the selection by index, while the SelectedItem setter
 * reports a selection back to the model. A GroupPresetsViewModel over the same model reports group
 * picks and pack deletions back here.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Common.Core.DataModels;
using Common.MVVM;
using Common.PresetsList.Models;
using Common.PresetsList.PresetListEventArgs;
using Prism.Commands;
using Common.Infrastructure.Settings;
using System.Windows.Threading;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.Infrastructure.Logics;

namespace Common.PresetsList.ViewModels
{
    public class PresetsListViewModel : ObservableItem
    {
        /// <summary>
        /// Owns the preset data; items enter and leave PresetItems in response to its events.
        /// </summary>
        private readonly PresetsListModel _model;
        private DelegateCommand _overlayPresetCommand;
        private string _emptyListName;
        private GroupPresetsViewModel _groupPresetsViewModel;
        /// <summary>
        /// Holds -1 when nothing is selected.
        /// </summary>
        private int _selectedIndex;
        private PresetItemViewModel _selectedItem;

        #region .ctor

        public PresetsListViewModel(ProcessingSettings processingSettings)
        {
            _model = new PresetsListModel(processingSettings);
            Init();
        }
        #endregion

        #region Properties

        public ObservableCollection<PresetItemViewModel> PresetItems { get; set; }

        public string EmptyListName
        {
            get { return _emptyListName; }
            set
            {
                if (_emptyListName != value)
                {
                    _emptyListName = value;
                    RaisePropertyChanged(() => EmptyListName);
                }
            }
        }

        public GroupPresetsViewModel GroupPresetsViewModel
        {
            get { return _groupPresetsViewModel; }
            set
            {
                if (_groupPresetsViewModel != value)
                {
                    _groupPresetsViewModel = value;
                    RaisePropertyChanged(() => GroupPresetsViewModel);
                }
            }
        }

        /// <summary>
        /// Changing the index only raises a change notification; the model hears of a selection
        /// through SelectedItem, not here.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged(() => SelectedIndex);
                }
            }
        }

        public PresetItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    // Passes null when the selection is cleared.
                    _model.PresetSelected(_selectedItem?.Model);
                }
            }
        }

        public DelegateCommand OverlayPresetCommand
        {
            get
            {
                if (_overlayPresetCommand == null)
                {
                    _overlayPresetCommand = new DelegateCommand(OverlayPresetCommandExecute);
                }

                return _overlayPresetCommand;
            }
        }
        #endregion

        #region private

        private void Init()
        {
            PresetItems = new ObservableCollection<PresetItemViewModel>();
            // Points the shared preset commands at this instance, so set, next and previous
            // requests raised elsewhere move this list's selection.
            var presetsCommandManager = CommandMediatorContainer.Instance.GetMediator<Infrastructure.Mediators.ICommonCommandMediatorContainer>().PresetsCommands;
            presetsCommandManager.SetPreset.ActionExecute = SelectPresetByIndex;
            presetsCommandManager.SelectNext.ActionExecute = SelectNext;
            presetsCommandManager.SelectPrevious.ActionExecute = SelectPrevious;
            _model.PresetsUpdated += OnPresetsUpdated;
            _model.PreviewUpdated += OnPreviewUpdated;
            _model.ActivePreset += OnPresetSelect;
            _model.DeletePreset += OnDeletePreset;
            _model.GroupPresetChanged += OnGroupPresetChanged;
            _model.AmountChanged += OnModelAmountChanged;

            // The group view model calls SelectedGroupChanged when a group is picked and
            // DeletePresetsPack to remove a custom pack.
            _groupPresetsViewModel = new GroupPresetsViewModel(_model)
            {
                SelectedGroupChanged = SelectedGroupChanged,
                DeleteGroup = DeletePresetsPack
            };

            // The backing field starts at 0, so this explicit -1 marks no selection and notifies
            // the view.
            SelectedIndex = -1;

        }

        private void SelectPrevious()
        {
            // Stops at 0; from -1 (no selection) it also lands on 0, selecting the first item.
            SelectedIndex = SelectedIndex > 0 ? SelectedIndex - 1 : 0;
        }

        private void SelectNext()
        {
            // Stops at the last item: with 3 items, index 2 stays 2 and -1 becomes 0. On an empty
            // list Count - 1 is -1, so the index is left alone.
            SelectedIndex = SelectedIndex < PresetItems.Count - 1 ? SelectedIndex + 1 : SelectedIndex;
        }

        /// <summary>
        /// Out-of-range indices are ignored, and asking for the already selected index toggles it
        /// off: with 1 selected, index 1 gives -1 and index 2 gives 2.
        /// </summary>
        private void SelectPresetByIndex(int index)
        {
            if (index < 0 || index > PresetItems.Count - 1)
            {
                return;
            }
            if (SelectedIndex != index)
            {
                SelectedIndex = index;
            }
            else
            {
                SelectedIndex = -1;
            }
        }

        private void OnGroupPresetChanged(System.Collections.Generic.IEnumerable<GroupPreset> groups)
        {
            if (groups != null)
            {
                _groupPresetsViewModel.SetGroupsPreset(groups);
            }
        }

        private void OnPreviewUpdated(object sender, PresetEventArgs e)
        {
            // Adding only when no item holds an equal model makes a repeated event for the same
            // preset do nothing.
            var containsPreset = PresetItems.FirstOrDefault(i => i.Model.Equals(e.Model));

            if (containsPreset == null)
            {
                // A Position of 0 or more is an insert index; -1, the value PresetItemModel starts
                // with, appends. The model is then asked to render this preset's preview.
                if (e.Model.Position >= 0)
                {
                    PresetItems.Insert(e.Model.Position, new PresetItemViewModel(e.Model, _model.GetPresetService()));
                }
                else
                {
                    PresetItems.Add(new PresetItemViewModel(e.Model, _model.GetPresetService()));
                }

                _model.UpdatePreviewPreset(e.Model);
                UpdateListName();
            }
        }

        /// <summary>
        /// A New update selects the group in the group list and replaces the whole list for it; any
        /// other type keeps the items and only asks for fresh previews of the models already shown.
        /// </summary>
        private void OnPresetsUpdated(object sender, PresetsEventArgs e)
        {
            if (e.Type == PresetsEventArgs.TypeUpdate.New)
            {
                _groupPresetsViewModel.SelecteGroupInUI(e.IdGroup);
                UpdatePresetItems(e.Presets);
                RequestToUpdatePreview(e.Presets);
            }
            else
            {
                var list = PresetItems.Select(i => i.Model).ToList();
                RequestToUpdatePreview(list);
            }
        }

        /// <summary>
        /// A null model clears the selection; a preset not in the current list leaves the selection
        /// unchanged.
        /// </summary>
        private void OnPresetSelect(object sender, PresetEventArgs e)
        {
            if (PresetItems == null)
            {
                return;
            }
            if (e.Model == null)
            {
                SelectedIndex = -1;
                return;
            }

            var foundpreset = PresetItems.FirstOrDefault(item => item.Model.Equals(e.Model));
            if (foundpreset == null)
            {
                return;
            }

            SelectedIndex = PresetItems.IndexOf(foundpreset);
        }

        private void OnDeletePreset(object sender, PresetEventArgs e)
        {
            if (PresetItems == null)
            {
                return;
            }
            if (e.Model == null)
            {
                return;
            }

            // The selection is cleared for any non-null deleted preset, even one that turns out
            // not to be in this list.
            SelectedIndex = -1;

            var item = PresetItems.FirstOrDefault(i => i.Model.Equals(e.Model));
            if (item == null)
            {
                return;
            }
            PresetItems.Remove(item);
            UpdateListName();
        }

        private void OnModelAmountChanged(object sender, AmountPresetEventAgrs e)
        {
            // Only the selected item follows amount changes.
            if (_selectedItem == null || !_selectedItem.Model.Equals(e.Model))
            {
                return;
            }

            // The fraction becomes a whole percent: 0.35 gives 35 and 0.999 rounds to 100.
            _selectedItem.AmountChanged((int)System.Math.Round(e.Amount * 100));
        }

        private void RequestToUpdatePreview(System.Collections.Generic.IEnumerable<PresetItemModel> list)
        {
            _model.UpdatePreviewPreset(list);
        }

        private void SelectedGroupChanged(int idGroup)
        {
            // Stores the id as the last selected group, asks the model to load that group's
            // presets, then refreshes the empty-list message.
            CommonSettings.Instance.SetLastSelectedGroupPresetId(idGroup);
            _model.SelectedGroupPresets(idGroup);
            UpdateListName();
        }

        /// <summary>
        /// Rebuilds every item view model; each gets the model's preset service.
        /// </summary>
        private void UpdatePresetItems(System.Collections.Generic.IEnumerable<PresetItemModel> list)
        {
            PresetItems.Clear();
            foreach (PresetItemModel i in list)
            {
                PresetItems.Add(new PresetItemViewModel(i, _model.GetPresetService()));
            }
            UpdateListName();
        }

        private void UpdateListName()
        {
            // The message is shown only when a group is selected and has no items.
            if (PresetItems.Count > 0 || GroupPresetsViewModel.SelectedGroup == null)
            {
                EmptyListName = string.Empty;
                return;
            }
       
            // Group 2 gets the no-custom-looks text and group 3 the no-favourites text, each in
            // Aurora HDR wording when the app runs as Aurora; other empty groups show nothing.
            switch (GroupPresetsViewModel.SelectedGroup.IdGroup)
            {
                case 2:
                    EmptyListName = ApplicationHelper.Instance.IsAurora
                            ? TranslatorExtension.Translate("You have no custom user Aurora HDR looks")
                            : TranslatorExtension.Translate("You have no custom user looks");
                    break;
                case 3:
                    EmptyListName = ApplicationHelper.Instance.IsAurora
                            ? TranslatorExtension.Translate("You have no favorite Aurora HDR looks")
                            : TranslatorExtension.Translate("You have no favorite looks");
                    break;
                default:
                    EmptyListName = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Hands the pack to the model; PresetItems is not changed here.
        /// </summary>
        void DeletePresetsPack(GroupPreset group)
        {
            _model.DeleteCustomPresetsGroup(group);
        }

        /// <summary>
        /// Created without a can-execute check, so the overlay command is always enabled.
        /// </summary>
        private void OverlayPresetCommandExecute()
        {
            _model.OverlayPreset();
        }
        #endregion
    }
}
