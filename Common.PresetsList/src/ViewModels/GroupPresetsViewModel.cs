/*
 * Builds the collection picker: each GroupPreset becomes a GroupItemViewModel with a name, a
 * picture and, for user collections, a confirmed delete, while GroupPresetsViewModel holds the
 * list, the selection and the popup state. SetGroupsPreset rebuilds the list and keeps the
 * selection by id, and GroupChangeCommand closes the popup and reports the chosen id through
 * SelectedGroupChanged. A model event or the hardware controller can also move the selection.
 * Deletions pass from the item through DeleteGroup to whoever set that action.
 */
using Common.Core.DataModels;
using Common.MVVM;
using Common.PresetsList.Models;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common.Core;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;

namespace Common.PresetsList.ViewModels
{
    /// <summary>
    /// Wraps one GroupPreset; all values are copied once in the constructor and never refreshed.
    /// </summary>
    public class GroupItemViewModel : ObservableItem
    {
        private GroupPreset _currentGroup;

        public int IdGroup { get; private set; }

        public string GroupName { get; private set; }

        public BitmapSource Picture { get; private set; }

        public bool IsUsersPreset { get; private set; }

        /// <summary>
        /// Set only for user collections by GroupPresetsViewModel.Groups; for standard ones it
        /// stays null, so confirming a delete does nothing.
        /// </summary>
        public Action<GroupPreset> DeleteGroup { get; set; }

        private DelegateCommand _deleteGroupCommand
        {
            get;
            set;
        }

        public DelegateCommand DeleteGroupCommand
        {
            get
            {
                if (_deleteGroupCommand == null)
                {
                    _deleteGroupCommand = new DelegateCommand(DeleteGroupCommandExecute);
                }

                return _deleteGroupCommand;
            }
        }

        private void DeleteGroupCommandExecute()
        {
            // The question becomes the message box caption and the longer warning its body; only
            // Yes hands the wrapped GroupPreset to DeleteGroup.
            var textMessage = string.Format("Are you sure you want to remove '{0}'?".Translate(), GroupName);
            var messageBoxResult = MessageBox.Show(
                ApplicationHelper.Instance.IsAurora
                    ? "The collection and all of the Aurora HDR Looks will be removed.\nYou can always add these Aurora HDR Looks again.".Translate()
                    : "The collection and all of the looks will be removed.\nYou can always add these looks again.".Translate(),
                textMessage,
                MessageBoxButton.YesNo);
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                DeleteGroup?.Invoke(_currentGroup);
            }
        }

        public GroupItemViewModel(GroupPreset group)
        {
            _currentGroup = group;
            IdGroup = group.Id;
            GroupName = group.Name;
            IsUsersPreset = !group.IsStandartPreset;
            Picture = GetResource(group);
        }

        private BitmapSource GetResource(GroupPreset group)
        {
            if (group.IsStandartPreset)
            {
                return new BitmapImage(new Uri($"pack://application:,,,/Common.PresetsList;component/Resources/{group.PathToImage}@2x.png", UriKind.Absolute));
            }

            Uri mySourceUri = new Uri(@group.PathToImage);

            var image = new BitmapImage();

            try
            {
                using (FileStream stream = new FileStream(group.PathToImage, FileMode.Open, FileAccess.Read))
                {
                    image.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the stream can be closed
                    // right after without losing the pixels.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                    stream.Close();
                }
            }
            catch { return null; }

            // A read error gives null, and so does a missing file.
            if (File.Exists(group.PathToImage))
            {
                return image;
            }

            return null;
        }
    }

    public class GroupPresetsViewModel : ObservableItem
    {
        private readonly PresetsListModel _model;

        private ObservableCollection<GroupItemViewModel> _groups;

        private GroupItemViewModel _previousSelected;

        /// <summary>
        /// Receives the id of a group the user committed to; id 4 is handled in
        /// RaiseSelectedGroupChanged and not passed on.
        /// </summary>
        public Action<int> SelectedGroupChanged;

        public Action<GroupPreset> DeleteGroup;

        public ObservableCollection<GroupItemViewModel> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                if (_groups != value)
                {
                    var groups = value;
                    // The assigned collection must not be null; user collections get their delete
                    // action wired here, so every list set through this setter supports deletion.
                    groups.Where(group => group.IsUsersPreset).ToList().ForEach(group => { group.DeleteGroup = DeletePresetsGroup; });
                    _groups = groups;
                    RaisePropertyChanged(() => Groups);
                }
            }
        }

        private void DeletePresetsGroup(GroupPreset group)
        {
            DeleteGroup?.Invoke(group);
        }

        private GroupItemViewModel _selectedGroup;
        public GroupItemViewModel SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                if (_selectedGroup != value)
                {
                    _selectedGroup = value;
                    RaisePropertyChanged(() => SelectedGroup);
                }
            }
        }

        private bool _isShowPopup;

        public bool IsShowPopup {
            get 
            {
                return _isShowPopup;
            }
            set
            {
                if (_isShowPopup != value)
                {
                    _isShowPopup = value;
                    RaisePropertyChanged(() => IsShowPopup);
                }
            }
        }

        private DelegateCommand _groupChangeCommand;
        public DelegateCommand GroupChangeCommand
        {
            get
            {
                if (_groupChangeCommand == null)
                {
                    _groupChangeCommand = new DelegateCommand(GroupChangeCommandExecute);
                }

                return _groupChangeCommand;
            }
        }

        /// <summary>
        /// Groups starts empty so lookups before SetGroupsPreset find nothing instead of throwing;
        /// the controller's select-group action is also assigned to this instance.
        /// </summary>
        public GroupPresetsViewModel(PresetsListModel model)
        {
            _model = model;
            _model.PresetAdded += OnPresetAdded;
            Groups = new ObservableCollection<GroupItemViewModel>();

            // пресеты лупидек
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PresetsCommands.SelectGroup.ActionExecute = SelectGroupByLoupedeck;
        }

        private void OnPresetAdded()
        {
            // A newly added preset switches to the user collection and reports it at once, unlike
            // controller selections.
            SelecteGroupInUI((int)GroupPresets.UserPresets);
            RaiseSelectedGroupChanged(SelectedGroup.IdGroup);
        }

        private void SelectGroupByLoupedeck(int loupedeckParameter)
        {
            // Two reserved values map to collections, NaturalLook to NaturalLook and DynamicRange
            // to UserPresets, and any other value is a list position. These paths only move
            // SelectedGroup and raise no SelectedGroupChanged themselves.
            switch (loupedeckParameter)
            {
                case (int)LoupedeckParameterValues.NaturalLook:
                    SelectGroup(GroupPresets.NaturalLook);
                    break;
                case (int)LoupedeckParameterValues.DynamicRange:
                    SelectGroup(GroupPresets.UserPresets);
                    break;
                default:
                    SelectGroupByIndex(loupedeckParameter);
                    break;
            }
        }

        private void SelectGroupByIndex(int index)
        {
            // Out-of-range positions are ignored: with 3 groups, 0 to 2 select, while 3 or -1 do
            // nothing.
            if (!Enumerable.Range(0, _groups.Count).Contains(index))
                return;

            var group = _groups[index];
            SelecteGroupInUI(group.IdGroup);
        }

        private void SelectGroup(GroupPresets group)
        {
            var groupItem = _groups.FirstOrDefault(item => item.IdGroup == (int)group);
            // A collection absent from the current list leaves the selection unchanged.
            if (groupItem == null)
                return;
            SelecteGroupInUI(groupItem.IdGroup);
        }

        public void SelecteGroupInUI(int idGroup)
        {
            // An id not in Groups sets SelectedGroup to null.
            SelectedGroup = Groups
                .FirstOrDefault(i => i.IdGroup == idGroup);
        }

        private void GroupChangeCommandExecute()
        {
            // The popup closes even when nothing is selected, and in that case no change is
            // reported.
            IsShowPopup = false;
            if (SelectedGroup != null)
            {
                RaiseSelectedGroupChanged(SelectedGroup.IdGroup);
            }
        }

        private void RaiseSelectedGroupChanged(int idGroup)
        {
            // The More group is not a real selection: it opens the get-more-presets URL, puts back the
            // last reported group and re-runs the change so listeners receive that group.
            if (idGroup == (int)GroupPresets.More)
            {
                MoreGroupCommand();

                if(_previousSelected != null && _previousSelected.IdGroup != idGroup)
                {
                    SelecteGroupInUI(_previousSelected.IdGroup);
                    GroupChangeCommandExecute();
                }

                return;
            }

            SelectedGroupChanged?.Invoke(idGroup);
            // Updated only after listeners ran, so it holds the last group that was actually
            // reported.
            _previousSelected = SelectedGroup;
        }

        private void MoreGroupCommand()
        {
            IsShowPopup = false;
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlGetMorePresets);
        }

        public void SetGroupsPreset(IEnumerable<GroupPreset> groups)
        {
            // The old selection is read before Groups is replaced, because the old items are
            // discarded with it.
            var selectedGroupId = SelectedGroup?.IdGroup;
            var groupItems = groups.Select(item => new GroupItemViewModel(item)).ToList();
            Groups = new ObservableCollection<GroupItemViewModel>(groupItems);
            // The previous id is looked up in the new list, falling back to VividLook on first
            // load; if that id is gone, SelectedGroup becomes null, and nothing is reported here.
            if (selectedGroupId.HasValue)
            {
                SelecteGroupInUI(selectedGroupId.Value);
            }
            else
            {
                SelecteGroupInUI((int)GroupPresets.VividLook);
            }

            _previousSelected = SelectedGroup;
        }
    }
}
