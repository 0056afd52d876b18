/*
 * Manages presets: saving, applying, previewing, copying, deleting and grouping them, and looking
 * them up by ID or UUID. Storage queries go straight to PresetsStorage, and preview and creation
 * work goes to PresetsManager. Applying a preset to the current layer runs under a lock and
 * records a translated history step. Effects of type Curves or Lut can have their files added to
 * the cache, and the effect then points to the cached path.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using System;
using System.Collections.Generic;

namespace Common.Core.Services
{
    public class PresetsService
    {
        private readonly HistoryService _historyService;
        private readonly ILayersManager _layersManager;
        private readonly PresetsManager _presetsManager;
        private readonly PresetsStorage _storage;
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Serializes applying presets, so the current-layer check and the filter group update
        /// happen together.
        /// </summary>
        private readonly object _syncObject;

        public PresetsService(
            HistoryService historyService,
            ILayersManager layersManager,
            ICacheManager cacheManager,
            PresetsManager presetsManager,
            PresetsStorage storage)
        {
            _historyService = historyService ?? throw new ArgumentNullException(nameof(historyService));
            _layersManager = layersManager ?? throw new ArgumentNullException(nameof(layersManager));
            _presetsManager = presetsManager ?? throw new ArgumentNullException(nameof(presetsManager));
            _cacheManager = cacheManager ?? throw new ArgumentNullException(nameof(cacheManager));
            _storage = storage ?? throw new ArgumentNullException(nameof(storage));

            _syncObject = new object();
        }

        public void SavePreset(string newPresetName, bool saveDcp = true)
        {
            // Creation is left entirely to PresetsManager, which receives saveDcp as given.
            _presetsManager.AddNewPreset(newPresetName, saveDcp);
        }

        public bool IsDcpPresentInCurrentFilters()
        {
            return _presetsManager.IsDcpPresentInCurrentFilters();
        }

        /// <summary>
        /// Reads the preset from the file for group idGroup, then passes it to UpdatePresetByUuid
        /// and returns that call's result.
        /// </summary>
        public IFiltersGroupDTO UpdatePresetFromFile(string path, string name, int idGroup)
        {
            IFiltersGroupDTO presetData = _storage.GetPresetFromFile(path, name, idGroup);

            return _storage.UpdatePresetByUuid(presetData, idGroup);
        }

        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _storage.GetPreset(idPreset);
        }

        public void SetPreset(IFiltersGroupDTO presetData)
        {
            lock (_syncObject)
            {
                var currentLayer = _layersManager.CurrentLayer;
                if (currentLayer == null)
                {
                    return;
                }

                // A preset with the same UUID as the layer's group is not reapplied unless the
                // layer's preset has changed, so no duplicate history step appears.
                if (presetData != null
                    && currentLayer.FiltersGroup.Uuid == presetData.Uuid
                    && !currentLayer.IsPresetChanged)
                {
                    return;
                }

                _layersManager.UpdateFilterGroup(_layersManager.CurrentLayer.ID, presetData);
                if (presetData != null)
                {
                    // The wording depends on ApplicationHelper.IsAurora, and both templates take
                    // the preset name.
                    var msg = ApplicationHelper.Instance.IsAurora
                     ? TranslatorExtension.Translate("Aurora HDR Look {0}: Activated")
                     : TranslatorExtension.Translate("Preset {0}: Activated");
                    string stepDescription = string.Format(msg, presetData.Name);
                    _historyService.AddStep(stepDescription, null, true);
                }
            }
        }

        /// <summary>
        /// Preview generation for one or many presets is handed to PresetsManager, and nothing is
        /// returned here.
        /// </summary>
        public void GetPreviewForPreset(IFiltersGroupDTO preset)
        {
            _presetsManager.GetPreviewImage(preset);
        }

        public void GetPreviewForPreset(IEnumerable<IFiltersGroupDTO> presets)
        {
            _presetsManager.GetPreviewImage(presets);
        }

        /// <summary>
        /// Passes a layer change to PresetsManager.LayerChanged; the next method passes a group
        /// change.
        /// </summary>
        public void PresetsPreviewLayerChanged(ILayer layer)
        {
            _presetsManager.LayerChanged(layer);
        }

        public void PresetsPreviewGroupChanged(ILayer layer)
        {
            _presetsManager.GroupChanged(layer);
        }

        public IFiltersGroupDTO GetPreset(string uuid)
        {
            return _storage.GetPresetByUuid(uuid);
        }

        /// <summary>
        /// Position lookups, groups and favourites all go directly to PresetsStorage.
        /// </summary>
        public int GetPresetPositionInGroup(string uuid, int idGroup) => _storage.GetPresetPositionInGroup(uuid, idGroup);
        public int AddNewGroup(string fileName)
        {
            return _storage.AddNewGroup(fileName);
        }

        public void DeleteGroup(GroupPreset group)
        {
            _storage.DeleteGroup(group);
        }

        public void DeletePreset(IFiltersGroupDTO preset)
        {
            _storage.DeletePreset(preset);
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            _storage.CopyPreset(preset, newPlacePath);
        }

        public IEnumerable<IFiltersGroupDTO> GetGroupPreset(int idGroup)
        {
            return _storage.GetPresetsGroup(idGroup);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _storage.GetGroups();
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _storage.UpdatePresetFavorite(uuid, isFavorite);
        }
        public string GetGroupDisplayName(string name)
        {
            return _storage.GetGroupDisplayName(name);
        }

        public bool IsUserPresetExist(string presetName)
        {
            return _storage.IsUserPresetExist(presetName);
        }

        /// <summary>
        /// Visits every effect of every filter in the preset so that curve and LUT file paths can
        /// be swapped for cached ones.
        /// </summary>
        private void CacheFilesFromPreset(IFiltersGroupDTO presetData)
        {
            foreach (var filter in presetData.Filters)
            {
                filter.Effects.ForEach((effect) =>
               {
                   CacheOpationalData(effect);
               }
                );
            }
        }

        private void CacheOpationalData(IEffectDTO effect)
        {
            string cachedFilePath;

            // Only Curves and Lut effects are handled here. Their OptionalData, read as a string
            // path, is added to the cache, and the returned cache path replaces it. Effects of
            // other types are left as they are.
            switch (effect.OptionalDataType)
            {
                case OptionalDataTypes.Curves:
                case OptionalDataTypes.Lut:
                    cachedFilePath = _cacheManager.AddImageFileToCache(effect.OptionalData as string);
                    effect.OptionalData = cachedFilePath;
                    break;
            }

        }
    }
}
