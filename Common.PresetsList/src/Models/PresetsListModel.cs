/*
 * Keeps the preset panel's list in step with the open document. Prism events from the document,
 * the history and panel visibility arrive on the UI thread and lead into LayerChanged,
 * UpdatePresets and SelectedGroupPresets. These ask the document's PresetsService for data and
 * raise PresetsUpdated, ActivePreset, AmountChanged and GroupPresetChanged for the view. The
 * services and the current layer are replaced on each NewDocumentCreated, and most methods do
 * nothing until a current layer is known. _presetModels holds the items of the group in
 * _idGroupSelected, and every Uuid lookup goes through it, so previews, amounts and deletions
 * reach only presets of the shown group.
 */
using Common.Core;
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using DocumentEvents = Common.Core.Events.DocumentEvents;
using HistoryEvents = Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Services;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Common.Localizer.Helpers;
using Common.Plugin;
using Common.PresetsList.PresetListEventArgs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using TaskScheduler = System.Threading.Tasks.TaskScheduler;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Common.PresetsList.Models
{
    public class PresetsListModel
    {
        /// <summary>
        /// Group id reported when the list is cleared, and selected instead when the shown group is
        /// deleted.
        /// </summary>
        private readonly int InitGroup = 5;
        private ILayersService _layersService;
        private FiltersService _filterService;
        private PresetsService _presetsService;
        /// <summary>
        /// Item models of the group in _idGroupSelected; null until the first group is built, and
        /// every Uuid lookup returns null while it is null.
        /// </summary>
        private IList<PresetItemModel> _presetModels;
        /// <summary>
        /// Set to 0 by ClearPresets, so the next request for any non-zero group builds a fresh list
        /// in CreateOrUpdateGroupPreset.
        /// </summary>
        private int _idGroupSelected;
        private ILayer _currentLayer;
        private IPluginManager _pluginManager = null!;
        private OpenFileDialog _openFileDialog = null!;
        /// <summary>
        /// Last visibility reported by PresetsPanelVisibilityChanged; ResetImageState reads it when
        /// IsClearPresetPreviews is on.
        /// </summary>
        private bool _isPresetsPanelVisible;
        /// <summary>
        /// Set once the list has been rebuilt for the current document, so that with
        /// IsClearPresetPreviews on, later load-state changes don't rebuild it again; reset for
        /// each new document.
        /// </summary>
        private bool _isGroupChanged;
        private ImageLoadState _imageLoadState = new();
        private readonly ProcessingSettings _processingSettings = null!;

        public event Action PresetAdded;
        /// <summary>
        /// Given empty handlers so they can be raised with Invoke before the view subscribes;
        /// PresetAdded and GroupPresetChanged have none and are raised with ?.Invoke.
        /// </summary>
        public event EventHandler<PresetsEventArgs> PresetsUpdated = (e, i) => { };
        public event EventHandler<PresetEventArgs> PreviewUpdated = (e, i) => { };
        public event EventHandler<PresetEventArgs> ActivePreset = (e, i) => { };
        public event EventHandler<PresetEventArgs> DeletePreset = (e, i) => { };
        public event EventHandler<AmountPresetEventAgrs> AmountChanged = (e, i) => { };
        public event Action<IEnumerable<GroupPreset>> GroupPresetChanged;

        public PresetsListModel(ProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings;
            // Init reads _processingSettings when it builds the file dialog, so the field must be
            // assigned first.
            Init();
        }

        private void Init()
        {
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            // All handlers run on the UI thread, where the dialog, message box and view events are
            // used; with keepSubscriberReferenceAlive false (the default here and passed
            // explicitly below), Prism holds only weak references to this model.
            eventAggregator.GetEvent<DocumentEvents.NewDocumentCreated>().Subscribe(OnNewDocumentChanged, Prism.Events.ThreadOption.UIThread);
            eventAggregator.GetEvent<DocumentEvents.ImageLoadStateChanged>().Subscribe(OnImageLoadStateChanged, Prism.Events.ThreadOption.UIThread, false);
            eventAggregator.GetEvent<DocumentEvents.CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, Prism.Events.ThreadOption.UIThread,false);

            eventAggregator.GetEvent<DocumentEvents.DocumentContentChangedEvent>().Subscribe(OnDocumentContentChangedEvent, Prism.Events.ThreadOption.UIThread, false);
            eventAggregator.GetEvent<DocumentEvents.FiltersAmountChanged>().Subscribe(OnFiltersAmountChanged, Prism.Events.ThreadOption.UIThread, false);
            eventAggregator.GetEvent<DocumentEvents.FiltersInLayerChanged>().Subscribe(OnFiltersInLayerChanged, Prism.Events.ThreadOption.UIThread, false);

            eventAggregator.GetEvent<DocumentEvents.UpdatePresetPreview>().Subscribe(OnPresetPreviewChanged, Prism.Events.ThreadOption.UIThread,false);
            eventAggregator.GetEvent<DocumentEvents.PresetAdded>().Subscribe(OnPresetAdded, Prism.Events.ThreadOption.UIThread, false);
            eventAggregator.GetEvent<DocumentEvents.LoadNewGroup>().Subscribe(OnLoadNewGroup, Prism.Events.ThreadOption.UIThread, false);

            eventAggregator.GetEvent<HistoryEvents.UserChangedStep>().Subscribe(OnHistoryUserChangedStep, Prism.Events.ThreadOption.UIThread, false);
            eventAggregator.GetEvent<DocumentEvents.PresetsPreviewUpdated>().Subscribe(OnPresetPreviewsUpdated, Prism.Events.ThreadOption.UIThread, false);
            eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, Prism.Events.ThreadOption.UIThread, false);

            _pluginManager = PluginManager.Instance;
            _openFileDialog = CreateLoadPresetPackDialog();

            // A pack path given at startup is imported at once; OnLoadNewGroup clears the
            // property, so it is imported only once.
            if (Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                OnLoadNewGroup();
            }
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            // Repeated reports of the same visibility are ignored.
            if (_isPresetsPanelVisible != isVisible)
            {
                _isPresetsPanelVisible = isVisible;
                // Hiding the panel only records the flag. On showing, the list is rebuilt when the
                // image is at Full or Quarter, or when previews are kept; otherwise the list is
                // emptied.
                if (isVisible)
                {
                    if (_imageLoadState == ImageLoadState.Full ||
                        _imageLoadState == ImageLoadState.Quarter ||
                        !AppSettings.IsClearPresetPreviews)
                    {
                        UpdatePresets();
                    }
                    else
                    {
                        ClearPresets();
                    }
                }
            }
        }

        private void ClearPresets()
        {
            // Nothing listed means nothing to clear, so no second empty update is raised.
            if (_presetModels != null && _presetModels.Any())
            {
                _presetModels.Clear();
                // Reports an empty New list under InitGroup, then resets the selected id to 0 and
                // sends null groups, so the next group request rebuilds the list.
                PresetsUpdated.Invoke(this, new(_presetModels, InitGroup, PresetsEventArgs.TypeUpdate.New));
                _idGroupSelected = 0;
                RaiseGroupPresetChanged(null);
            }
        }

        private void OnNewDocumentChanged(IImageDocument document)
        {
            // Services come from the new document; _currentLayer is cleared, so the list stays
            // idle until LayerChanged runs again.
            _filterService = document?.FiltersService;
            _layersService = document?.LayersService;
            _presetsService = document?.PresetsService;
            _currentLayer = null;
            _imageLoadState = document.ImageStorage.ImageState.ImageLoadState;
            _isGroupChanged = false;

            // When previews are kept, a document that loaded without error rebuilds the list at
            // once, as at thumbnail state; when they are cleared, rebuilding waits for
            // ImageLoadStateChanged.
            if (_imageLoadState != ImageLoadState.Error && !AppSettings.IsClearPresetPreviews)
            {
                ResetImageState((ImageLoadState)ImageLoadState.Thumbnail);
            }
        }

        private void OnImageLoadStateChanged(ImageLoadState state)
        {
            // Only a real change of load state is passed on.
            if (_imageLoadState != state)
            {
                _imageLoadState = state;
                ResetImageState(state);
            }
        }

        private void ResetImageState(ImageLoadState state)
        {
            // && binds tighter than ||. Example: with IsClearPresetPreviews false, Thumbnail or
            // Quarter rebuilds and Full does not; with it true, Full or Quarter rebuilds only
            // while the panel is visible, and only once per document, because _isGroupChanged is
            // then set.
            bool hasToResetState =
                AppSettings.IsClearPresetPreviews is false && (state == ImageLoadState.Thumbnail || state == ImageLoadState.Quarter) ||
                AppSettings.IsClearPresetPreviews && (state == ImageLoadState.Full || state == ImageLoadState.Quarter) && _isPresetsPanelVisible && !_isGroupChanged;

            if (hasToResetState)
            {
                _isGroupChanged = true;
                UpdatePresets();
            }
        }

        private void UpdatePresets()
        {
            // Without a document or a current layer nothing is rebuilt.
            var layer = _layersService?.GetCurrentLayer();
            if (layer == null)
            {
                return;
            }

            // Order matters: LayerChanged sets _currentLayer, which SelectedGroupPresets needs;
            // groups are announced before the group last chosen in settings is shown, and the
            // plugin preset comes last so that it ends up as the active one.
            LayerChanged(layer);
            RaiseGroupPresetChanged(GetGroups());
            var lastSelectedGroupId = CommonSettings.Instance.GetLastSelectedGroupPresetId();
            SelectedGroupPresets(lastSelectedGroupId);
            SetPresetFromPlugin();
        }

        private void OnLoadNewGroup()
        {
            // The startup argument takes precedence over the dialog, and it is cleared before the
            // import so it is used once.
            if (Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                string path = Application.Current.Properties["PresetsFilePathArgName"].ToString();
                Application.Current.Properties["PresetsFilePathArgName"] = null;
                AddNewGroup(path);
                return;
            }

            if (_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                AddNewGroup(_openFileDialog.FileName);
            }
        }

        public void AddNewGroup(string filePath)
        {
            int groupId;
            // With no document yet, the pack goes to PresetsStorage directly; otherwise through
            // the document's PresetsService.
            if (_presetsService == null)
            {
                groupId = Common.Core.Containers.AppStorages.PresetsStorage.AddNewGroup(filePath);
            }
            else
            {
                groupId = _presetsService.AddNewGroup(filePath);
            }

            // -1 is taken as failure: the groups are not refreshed and no message is shown.
            if (groupId != -1)
            {
                RaiseGroupPresetChanged(GetGroups());
                // The new group is stored as a choice in the panel is. SelectedGroupPresets does
                // nothing without a current layer, so before a document is loaded only the group
                // list is refreshed, and the next document opens on the new group.
                CommonSettings.Instance.SetLastSelectedGroupPresetId(groupId);
                SelectedGroupPresets(groupId);

                // The message names the pack by its file name without extension; an application
                // flag picks which of two translated texts follows it.
                string message = ApplicationHelper.Instance.IsAurora ? "'" + Path.GetFileNameWithoutExtension(filePath) + "'" + TranslatorExtension.Translate(" has been successfully added.\\nYou can access these Aurora HDR looks from the Aurora HDR looks panel.") : "'" + Path.GetFileNameWithoutExtension(filePath) + "'" + TranslatorExtension.Translate(" has been successfully added.\\nYou can access these presets from the presets window.");
                string caption = ApplicationHelper.Instance.AppName;
                MessageBox.Show(message, caption);
            }
        }

        public void CopyCustomPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            _presetsService.CopyPreset(preset, newPlacePath);
        }

        public void DeleteCustomPreset(IFiltersGroupDTO preset)
        {
            // The preset is removed from the data first; the view is told only if the preset is in
            // the shown group.
            _presetsService.DeletePreset(preset);

            var presetModel = GetItemModelByDTO(preset.Uuid);
            if (presetModel == null)
            {
                return;
            }

            DeletePreset.Invoke(this, new(presetModel));
        }

        public void DeleteCustomPresetsGroup(GroupPreset group)
        {
            _presetsService.DeleteGroup(group);
            RaiseGroupPresetChanged(GetGroups());

            // If the shown group was the one deleted, the list switches to InitGroup, which is
            // stored as a choice in the panel is.
            if (group.Id == _idGroupSelected)
            {
                CommonSettings.Instance.SetLastSelectedGroupPresetId(InitGroup);
                SelectedGroupPresets(InitGroup);
            }
        }

        public string GetGroupDisplayName(string name)
        {
            // Without a document, or when the service returns null, the name comes back unchanged.
            return _presetsService?.GetGroupDisplayName(name) ?? name;
        }

        private void OnHistoryUserChangedStep()
        {
            // After undo or redo the layer's filters may match another preset, so the active item
            // and its strength are sent again.
            SelectPreset();

            if (_currentLayer != null)
            {
                FiltersAmountChanged(_currentLayer.FiltersGroup, _currentLayer.FiltersAmount);
            }
        }

        private void OnFiltersInLayerChanged(ILayer layer)
        {
            SelectPreset();
        }

        private void OnFiltersAmountChanged(FiltersAmountChangedParameters parameters)
        {
            FiltersAmountChanged(parameters.Layer.FiltersGroup, parameters.Amount);
        }

        private void SelectPreset()
        {
            ActivePreset.Invoke(this, new(GetPresetForCurrentLayer()));
        }

        /// <summary>
        /// Null means no item is marked active: when there is no layer, when the layer's filters
        /// were changed after the preset was applied, or when the preset is not in the shown group.
        /// </summary>
        private PresetItemModel GetPresetForCurrentLayer()
        {
            if (_currentLayer == null)
            {
                return null;
            }

            if (_currentLayer.IsPresetChanged)
            {
                return null;
            }

            return GetItemModelByDTO(_currentLayer.FiltersGroup.Uuid);
        }

        private void OnPresetPreviewChanged(PresetUpdatePreviewParameters param)
        {
            var presetModel = GetItemModelByDTO(param.Uuid);
            if (presetModel == null)
            {
                return;
            }

            // Previews for presets outside the shown group are dropped.
            presetModel.PictureSource = param.Preview;
        }

        private void OnPresetAdded(PresetAddedParamters param)
        {
            // Only while group 2 or 1 is shown is the new preset inserted, at the position the
            // service gives for that group; Insert needs that position to be between 0 and the
            // list's count. PresetAdded and the active-item refresh happen in every case.
            if (_idGroupSelected == 2 || _idGroupSelected == 1)
            {
                var presetModel = new PresetItemModel(_presetsService.GetPreset(param.Uuid), this)
                {
                    Position = _presetsService.GetPresetPositionInGroup(param.Uuid, _idGroupSelected),
                };

                _presetModels.Insert(presetModel.Position, presetModel);
                PreviewUpdated.Invoke(this, new(presetModel));
            }
            PresetAdded?.Invoke();
            SelectPreset();
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            // Ignored with no document, before the first LayerChanged for the document
            // (_currentLayer null), and when the same layer is reported again.
            if (layer == null || _filterService == null || _currentLayer == null ||
                layer.ID == _currentLayer.ID)
            {
                return;
            }

            LayerChanged(layer);
        }

        private void OnPresetPreviewsUpdated()
        {
            // Runs LayerChanged again for the same layer; with no current layer it only stores
            // null.
            LayerChanged(_currentLayer);
        }

        private void OnDocumentContentChangedEvent()
        {
            LayerChanged(_currentLayer);
        }

        private void RaiseGroupPresetChanged(IEnumerable<GroupPreset> groups)
        {
            GroupPresetChanged?.Invoke(groups);
        }

        private void LayerChanged(ILayer layer)
        {
            // Null clears the current layer and stops here.
            _currentLayer = layer;
            if (layer != null)
            {
                // Tells the service which layer the previews use, marks the active preset and
                // reports its strength. Because _idGroupSelected is passed,
                // CreateOrUpdateGroupPreset then resends the existing list as an Update.
                _presetsService.PresetsPreviewLayerChanged(layer);
                SelectPreset();
                FiltersAmountChanged(layer.FiltersGroup, layer.FiltersAmount);
                CreateOrUpdateGroupPreset(_idGroupSelected);
            }
        }

        private void CreateOrUpdateGroupPreset(int idGroup)
        {
            if (_currentLayer == null)
            {
                return;
            }

            var typeUpdate = PresetsEventArgs.TypeUpdate.Update;
            // A different id builds fresh item models from the service and marks the event New;
            // the same id resends the current list as Update. Example: group 2 shown, request 4
            // gives a new list, _idGroupSelected 4 and New; requesting 4 again gives Update.
            if (idGroup != _idGroupSelected)
            {
                _presetModels = _presetsService.GetGroupPreset(idGroup).Select(dto => new PresetItemModel(dto, this)).ToList();
                _idGroupSelected = idGroup;
                typeUpdate = PresetsEventArgs.TypeUpdate.New;
            }

            PresetsUpdated.Invoke(this, new(_presetModels, _idGroupSelected, typeUpdate));
        }

        private IEnumerable<GroupPreset> GetGroups()
        {
            if (_presetsService != null)
            {
                return _presetsService.GetGroups();
            }
            return null;
        }

        internal void PresetSelected(PresetItemModel selectedItem)
        {
            if (_filterService == null || selectedItem == null)
            {
                return;
            }

            // The worker task gets a clone of the item's DTO, not the DTO itself.
            var clonePreset = (IFiltersGroupDTO)((FiltersGroupDTO)selectedItem.DTO).Clone();

            // Switches to the image view first if another module is shown.
            if (NavigationManager.Instance.GetCurrentModule() != NavigationToViewEnum.ViewImage)
            {
                NavigationManager.Instance.WaitNavigateToModule(NavigationToViewEnum.ViewImage);
            }

            // SetPreset runs off the UI thread; the continuation runs on the synchronization
            // context current at this call and reports the preset's strength there.
            Task.Run(() =>
            {
                _presetsService.SetPreset(clonePreset);
            }).ContinueWith(t => UpdateAmount(clonePreset), TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void UpdateAmount(IFiltersGroupDTO presetData)
        {
            // Uses the strength stored on the layer for this preset, else the layer's
            // FiltersAmount. Example: 0.4 stored gives 0.4; nothing stored gives the layer amount.
            if (_currentLayer == null)
            {
                return;
            }

            var amount = _currentLayer.LayerPresetAmounts.ContainsKey(presetData.Uuid) ? _currentLayer.LayerPresetAmounts[presetData.Uuid] : _currentLayer.FiltersAmount;
            FiltersAmountChanged(presetData, amount);
        }

        internal void UpdateFiltersAmount(IFiltersGroupDTO dto, double amount)
        {
            // Strengths below 1 are stored per preset Uuid on the layer, replacing any earlier
            // value, and 1 removes the entry; amounts above 1 leave the dictionary as it is.
            // Example: 0.6 stores 0.6, a later 1 removes it.
            if (_currentLayer == null)
            {
                return;
            }

            _layersService.SetCurrentFiltersAmount(amount);

            if (amount < 1)
            {
                if (_currentLayer.LayerPresetAmounts.ContainsKey(dto.Uuid))
                {
                    _currentLayer.LayerPresetAmounts.Remove(dto.Uuid);
                }

                _currentLayer.LayerPresetAmounts.Add(dto.Uuid, amount);
            }
            else if (amount == 1 && _currentLayer.LayerPresetAmounts.ContainsKey(dto.Uuid))
            {
                _currentLayer.LayerPresetAmounts.Remove(dto.Uuid);
            }
        }

        internal void PreviewUpdateFiltersAmount(IFiltersGroupDTO dto, double amount)
        {
            // Sends the strength only for previewing and stores nothing per preset.
            if (_currentLayer != null)
            {
                _layersService.PreviewUpdateFiltersAmount(_currentLayer.ID, amount);
            }
        }

        internal void UpdateFavorite(IFiltersGroupDTO dto, bool isFavorite)
        {
            _presetsService.UpdatePresetFavorite(dto.Uuid, isFavorite);
            // Clearing a favourite while group 3 is shown removes the item from the view; other
            // groups keep it.
            if (!isFavorite && _idGroupSelected == 3)
            {
                var presetModel = GetItemModelByDTO(dto.Uuid);
                if (presetModel == null)
                {
                    return;
                }
                DeletePreset.Invoke(this, new(presetModel));
            }
        }

        internal void UpdatePreviewPreset(PresetItemModel presetModel)
        {
            // Nothing comes back here; pictures are set only in OnPresetPreviewChanged when
            // UpdatePresetPreview arrives.
            _presetsService.GetPreviewForPreset((IFiltersGroupDTO)((FiltersGroupDTO)presetModel.DTO).Clone());
        }

        internal void UpdatePreviewPreset(IEnumerable<PresetItemModel> presetsModelList)
        {
            List<IFiltersGroupDTO> listPresetDTO = new List<IFiltersGroupDTO>();
            // Each item's DTO is cloned before the batch is passed on.
            presetsModelList.ToList().ForEach(preset => listPresetDTO.Add((IFiltersGroupDTO)((FiltersGroupDTO)preset.DTO).Clone()));
            _presetsService.GetPreviewForPreset(listPresetDTO);
        }

        internal void SelectedGroupPresets(int idGroup)
        {
            // Needs a current layer, so selecting a group does nothing before UpdatePresets or
            // LayerChanged has run.
            if (_currentLayer == null)
            {
                return;
            }
            // The service learns of the group change before the list is rebuilt; then the active
            // item and its strength are sent again for the new list.
            _presetsService.PresetsPreviewGroupChanged(_currentLayer);
            CreateOrUpdateGroupPreset(idGroup);
            SelectPreset();
            FiltersAmountChanged(_currentLayer.FiltersGroup, _currentLayer.FiltersAmount);
        }

        public PresetsService GetPresetService()
        {
            return _presetsService;
        }

        /// <summary>
        /// Обновление активного пресета и записей использующих его на стороне данных.
        /// </summary>
        /// <param name="name">Имя обновляемого пресета</param>
        public void UpdatePreset(string name)
        {
            _presetsService.SavePreset(name);
        }

        /// <summary>
        /// Переименование пресета из файла и синхронизация данных в программе.
        /// </summary>
        /// <param name="newPath">Путь к пресету</param>
        /// <param name="newName">Новое имя которое имя получит пресет</param>
        public IFiltersGroupDTO RenamePreset(string newPath, string newName)
        {
            // The preset is found by its uuid and keeps its own group, whichever group is shown.
            return _presetsService.UpdatePresetFromFile(newPath, newName, _idGroupSelected);
        }

        /// <summary>
        /// Наложение выбраного пресета
        /// </summary>
        public void OverlayPreset()
        {
            // Does nothing without a document.
            _layersService?.AddAdjustmentLayerAfterCurrent();
        }

        private void FiltersAmountChanged(IFiltersGroupDTO dto, double amount)
        {
            // Strengths of presets not in the shown list are not reported.
            var presetModel = GetItemModelByDTO(dto.Uuid);
            if (presetModel == null)
            {
                return;
            }

            AmountChanged.Invoke(this, new(presetModel, amount));
        }

        private PresetItemModel GetItemModelByDTO(string uuid)
        {
            if (_presetModels == null)
            {
                return null;
            }

            // string.Equals(string) compares ordinally, so the Uuid must match exactly, case
            // included.
            return _presetModels.FirstOrDefault(item => item.DTO.Uuid.Equals(uuid));
        }

        private void SetPresetFromPlugin()
        {
            // Acts only in plugin mode with a preset Uuid set; the preset is applied on the
            // calling thread, unlike in PresetSelected.
            if (!_pluginManager.IsPluginMode || string.IsNullOrEmpty(_pluginManager.PresetUuid))
            {
                return;
            }

            IFiltersGroupDTO preset = _presetsService.GetPreset(_pluginManager.PresetUuid);
            _presetsService.SetPreset(preset);
            SelectPreset();
        }

        private OpenFileDialog CreateLoadPresetPackDialog()
        {
            // With more than one supported pack extension, the dialog filters for all of them;
            // with one or none, it uses the group preset extension.
            return _processingSettings.SupportedPresetPackExtentsions.Count > 1
                ? OpenFileDialogHelper.CreateMultiOpenFileDialog(
                    OpenFileDialogHelper.GetMultiExtensionsFilter(
                        string.Empty, _processingSettings.SupportedPresetPackExtentsions))
                : OpenFileDialogHelper.CreateGroupPresetOpenFileDialog(_processingSettings.PresetGroupFileExtension);
        }
    }
}
