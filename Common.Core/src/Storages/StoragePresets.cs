/*
 * The presets PresetsStorage has loaded, each under the numeric id it was added with, in the
 * order they were added. A group's list holds the presets of that group id, except group 1 (all
 * presets) and group 3 (the favourites), and is ordered by preset priority, lowest first, then by
 * the order of adding. Favourites are kept by preset uuid in the application settings, so they
 * survive a restart; LoadFavoriteFromSettings puts them back on the loaded presets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    public class StoragePresets
    {
        private readonly object _sync = new object();
        private readonly List<KeyValuePair<int, FiltersGroupDTO>> _presets = new List<KeyValuePair<int, FiltersGroupDTO>>();

        /// <summary>
        /// A preset added again under an id already in use replaces the earlier one in its place.
        /// </summary>
        public void Add(int idPreset, FiltersGroupDTO dataPreset)
        {
            lock (_sync)
            {
                var index = _presets.FindIndex(pair => pair.Key == idPreset);
                var entry = new KeyValuePair<int, FiltersGroupDTO>(idPreset, dataPreset);
                if (index < 0)
                {
                    _presets.Add(entry);
                }
                else
                {
                    _presets[index] = entry;
                }
            }
        }

        /// <summary>
        /// Null for an id never added.
        /// </summary>
        public IFiltersGroupDTO GetValue(int idPreset)
        {
            lock (_sync)
            {
                return _presets.FirstOrDefault(pair => pair.Key == idPreset).Value;
            }
        }

        /// <summary>
        /// The first preset added with this uuid, or null.
        /// </summary>
        public IFiltersGroupDTO GetPreset(string uuid)
        {
            lock (_sync)
            {
                return _presets.Select(pair => pair.Value).FirstOrDefault(preset => preset.Uuid == uuid);
            }
        }

        /// <summary>
        /// Puts the given preset in the place of the stored one with the same uuid, keeping its
        /// id, group, favourite flag and composite flag, and returns it. idGroup is the group the
        /// preset was read for, the shown one, which may be all presets or the favourites, so it
        /// decides nothing here. Returns null, changing nothing, for a null preset or when no such
        /// preset is stored.
        /// </summary>
        public IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            if (preset == null)
            {
                return null;
            }

            lock (_sync)
            {
                var index = _presets.FindIndex(pair => pair.Value.Uuid == preset.Uuid);
                if (index < 0)
                {
                    return null;
                }

                var newPreset = (FiltersGroupDTO)preset;
                newPreset.IdGroup = _presets[index].Value.IdGroup;
                newPreset.IsFavorite = _presets[index].Value.IsFavorite;
                newPreset.IsCompositePreset = _presets[index].Value.IsCompositePreset;
                _presets[index] = new KeyValuePair<int, FiltersGroupDTO>(_presets[index].Key, newPreset);
                return newPreset;
            }
        }

        /// <summary>
        /// Whether the user group holds a preset of this name; case is ignored, as for the file
        /// names the user presets are saved under.
        /// </summary>
        public bool IsUserPresetExist(string presetName)
        {
            lock (_sync)
            {
                return _presets.Any(pair => pair.Value.IdGroup == (int)GroupPresets.User
                                            && string.Equals(pair.Value.Name, presetName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public void LoadFavoriteFromSettings()
        {
            var favorites = new HashSet<string>(AppStorages.AppSettings.FavoritePresets);
            lock (_sync)
            {
                foreach (var pair in _presets)
                {
                    pair.Value.IsFavorite = pair.Value.Uuid != null && favorites.Contains(pair.Value.Uuid);
                }
            }
        }

        /// <summary>
        /// Marks every stored preset with this uuid and records the choice in the settings.
        /// </summary>
        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            lock (_sync)
            {
                foreach (var pair in _presets.Where(pair => pair.Value.Uuid == uuid))
                {
                    pair.Value.IsFavorite = isFavorite;
                }
            }

            AppStorages.AppSettings.SetPresetFavorite(uuid, isFavorite);
        }

        /// <summary>
        /// The preset's index in GetPresetsGroup(idGroup), or -1 when the group does not list it.
        /// </summary>
        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return GetPresetsGroup(idGroup).ToList().FindIndex(preset => preset.Uuid == uuid);
        }

        /// <summary>
        /// A copy of the group's list, so later changes to the storage leave it as it is.
        /// </summary>
        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            lock (_sync)
            {
                IEnumerable<FiltersGroupDTO> presets = _presets.Select(pair => pair.Value);
                switch (idGroup)
                {
                    case (int)GroupPresets.All:
                        break;
                    case (int)GroupPresets.Favorite:
                        presets = presets.Where(preset => preset.IsFavorite);
                        break;
                    default:
                        presets = presets.Where(preset => preset.IdGroup == idGroup);
                        break;
                }

                return presets.OrderBy(preset => preset.Priority).Cast<IFiltersGroupDTO>().ToList();
            }
        }

        /// <summary>
        /// Removes the given preset object, and any other entry loaded from the same file.
        /// </summary>
        public void RemovePreset(IFiltersGroupDTO preset)
        {
            if (preset == null)
            {
                return;
            }

            lock (_sync)
            {
                _presets.RemoveAll(pair => ReferenceEquals(pair.Value, preset)
                                           || (!string.IsNullOrEmpty(preset.PresetFilePath) && pair.Value.PresetFilePath == preset.PresetFilePath));
            }
        }

        public void RemovePresetsByGroup(int idGroup)
        {
            lock (_sync)
            {
                _presets.RemoveAll(pair => pair.Value.IdGroup == idGroup);
            }
        }
    }
}
