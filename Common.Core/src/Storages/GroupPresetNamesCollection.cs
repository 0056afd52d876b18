/*
 * The catalogue of preset groups. It starts with the groups that ship with the program: all
 * presets (1, hidden from the group list), the user's presets (2), the favourites (3), the
 * program's own collections (from 5, each loaded from the Data folder named after its
 * AuroraGroupPresets or LuminarGroupPresets member) and the get-more entry (4); a collection the
 * licence refuses is left out. Groups loaded from preset packs are added after them with the next
 * free id. Standard groups are named in English and shown translated; their picture is a resource
 * name. A group name may be used only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Common.Core.Storages
{
    public class GroupPresetNamesCollection : IGroupPresetNamesCollection
    {
        private readonly object _sync = new object();
        private readonly List<GroupPreset> _groups = new List<GroupPreset>();
        /// <summary>
        /// English name of each standard group by id, the text GetGroupDsplayName translates.
        /// </summary>
        private readonly Dictionary<int, string> _standardNames = new Dictionary<int, string>();
        /// <summary>
        /// Folder under the Data presets folder of each of the program's own collections, by id.
        /// </summary>
        private readonly Dictionary<int, string> _mainDirectoryNames = new Dictionary<int, string>();

        public GroupPresetNamesCollection(bool isAurora)
        {
            var kind = isAurora ? "Looks" : "Presets";
            AddStandard((int)GroupPresets.All, "All " + kind, "All", true);
            AddStandard((int)GroupPresets.User, "User " + kind, "User", false);
            AddStandard((int)GroupPresets.Favorite, "Favorites", "Favorite", false);

            if (isAurora)
            {
                AddMain(AuroraGroupPresets.Architecture, "Architecture");
                AddMain(AuroraGroupPresets.Artistic, "Artistic");
                AddMain(AuroraGroupPresets.Dramatic, "Dramatic");
                AddMain(AuroraGroupPresets.Essentials, "Essentials");
                AddMain(AuroraGroupPresets.Landscape, "Landscape");
                if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.SergeRamelliPresets))
                {
                    AddMain(AuroraGroupPresets.SergeRamelli, "Serge Ramelli");
                }
                if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.TreyRatcliffPresets))
                {
                    AddMain(AuroraGroupPresets.TreyRatcliff, "Trey Ratcliff");
                }
                AddMain(AuroraGroupPresets.RandyVanDuinen, "Randy Van Duinen");
            }
            else
            {
                AddMain(LuminarGroupPresets.Basic, "Basic");
                AddMain(LuminarGroupPresets.Dramatic, "Dramatic");
                AddMain(LuminarGroupPresets.Outdoor, "Outdoor");
                AddMain(LuminarGroupPresets.Portrait, "Portrait");
                AddMain(LuminarGroupPresets.Street, "Street");
                AddMain(LuminarGroupPresets.Travel, "Travel");
                AddMain(LuminarGroupPresets.AerialInspiredbyDJI, "Aerial Inspired by DJI");
                AddMain(LuminarGroupPresets.AccentAI, "Accent AI");
                AddMain(LuminarGroupPresets.Corporate, "Corporate");
                AddMain(LuminarGroupPresets.AnalogStyle, "Analog Style");
                AddMain(LuminarGroupPresets.Lifestyle, "Lifestyle");
                AddMain(LuminarGroupPresets.BWBasic, "B&W Basic");
            }

            AddStandard((int)GroupPresets.More, "Get More " + kind, "More", false);
        }

        public void Remove(GroupPreset group)
        {
            if (group == null)
            {
                return;
            }

            lock (_sync)
            {
                _groups.RemoveAll(item => item.Id == group.Id);
            }
        }

        /// <summary>
        /// Returns the new group's id, one more than the highest id in use, or -1 when a group of
        /// that name exists already (case is ignored).
        /// </summary>
        public int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup)
        {
            lock (_sync)
            {
                if (FindByName(groupName) != null)
                {
                    return -1;
                }

                var id = _groups.Max(group => group.Id) + 1;
                _groups.Add(new GroupPreset(id, groupName, isStandartPreset, isHidden, isCanDelete, pathToImage, pathToPresetsGroup));
                return id;
            }
        }

        /// <summary>
        /// The groups for the group list, hidden ones left out, in the order they were added.
        /// </summary>
        public IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            lock (_sync)
            {
                return _groups.Where(group => !group.IsHidden).ToList();
            }
        }

        /// <summary>
        /// The group with this id, hidden or not, or null.
        /// </summary>
        public GroupPreset GetGroupPreset(int value)
        {
            lock (_sync)
            {
                return _groups.FirstOrDefault(group => group.Id == value);
            }
        }

        public Dictionary<int, string> GetMainDirectoryNames()
        {
            lock (_sync)
            {
                return new Dictionary<int, string>(_mainDirectoryNames);
            }
        }

        /// <summary>
        /// Found by shown name, or for a standard group also by its English name; null when none.
        /// </summary>
        public GroupPreset GetGroup(string groupName)
        {
            lock (_sync)
            {
                return FindByName(groupName);
            }
        }

        /// <summary>
        /// A standard group's name, English or shown, gives the shown name; any other name is
        /// returned as it is.
        /// </summary>
        public string GetGroupDsplayName(string name)
        {
            lock (_sync)
            {
                var group = FindByName(name);
                return group != null && group.IsStandartPreset ? group.Name : name;
            }
        }

        private GroupPreset FindByName(string groupName)
        {
            return _groups.FirstOrDefault(group =>
                string.Equals(group.Name, groupName, StringComparison.OrdinalIgnoreCase)
                || (_standardNames.TryGetValue(group.Id, out var name) && string.Equals(name, groupName, StringComparison.OrdinalIgnoreCase)));
        }

        private void AddStandard(int id, string name, string pathToImage, bool isHidden)
        {
            _standardNames[id] = name;
            _groups.Add(new GroupPreset(id, name.Translate(), true, isHidden, false, pathToImage, null));
        }

        private void AddMain<T>(T group, string name) where T : Enum
        {
            var id = Convert.ToInt32(group);
            var folder = group.ToString();
            _mainDirectoryNames[id] = folder;
            AddStandard(id, name, folder, false);
        }
    }
}
