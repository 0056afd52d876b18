/*
 * The filter workspaces: the standard ones the program ships, loaded from its resources, and the
 * user's own, each kept as one property-list file (a WorkspaceInfo dictionary) named after its
 * identifier in the user's workspaces folder. Workspaces lists the standard ones first, each part
 * ordered by Order. A workspace names its filters by catalogue identifier; its filter group is
 * built from the filter catalogue with default values for a layer's type and raw state. The
 * default workspace is the user's choice from the settings, else the first workspace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Containers.Models
{
    public class WorkspacesList
    {
        private const string FileExtension = ".plist";

        private readonly object _sync = new object();
        private readonly List<WorkspaceInfo> _standardWorkspaces = new List<WorkspaceInfo>();
        private readonly List<WorkspaceInfo> _userWorkspaces = new List<WorkspaceInfo>();
        private readonly string _userWorkspacesPath;

        /// <summary>
        /// A copy taken on each read: standard workspaces first, then the user's.
        /// </summary>
        public List<WorkspaceInfo> Workspaces
        {
            get
            {
                lock (_sync)
                {
                    return _standardWorkspaces.OrderBy(w => w.Order)
                        .Concat(_userWorkspaces.OrderBy(w => w.Order))
                        .ToList();
                }
            }
        }

        /// <summary>
        /// Reads every workspace file already in the user's folder; a file that cannot be read is
        /// skipped.
        /// </summary>
        public WorkspacesList(string userWorkspacesPath)
        {
            _userWorkspacesPath = userWorkspacesPath;
            if (!Directory.Exists(userWorkspacesPath))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(userWorkspacesPath, "*" + FileExtension))
            {
                try
                {
                    using (var stream = File.OpenRead(file))
                    {
                        Load(stream, true);
                    }
                }
                catch (Exception)
                {
                    // skipped
                }
            }
        }

        /// <summary>
        /// Adds the workspace the stream holds; one with the same identifier is replaced.
        /// </summary>
        /// <exception cref="FormatException">The stream holds no workspace dictionary.</exception>
        public void Load(Stream stream, bool isUserWorkspace)
        {
            var node = PList.Load(stream) as DictionaryNode;
            if (node == null)
            {
                throw new FormatException("A workspace must be a dictionary.");
            }

            var workspace = new WorkspaceInfo(node, !isUserWorkspace);
            lock (_sync)
            {
                var list = isUserWorkspace ? _userWorkspaces : _standardWorkspaces;
                list.RemoveAll(w => w.Identifier == workspace.Identifier);
                list.Add(workspace);
            }
        }

        public WorkspaceInfo GetWorkspace(string workspaceId)
        {
            return Workspaces.FirstOrDefault(w => w.Identifier == workspaceId);
        }

        /// <summary>
        /// The workspace whose filters are exactly these, in this order, or null.
        /// </summary>
        public WorkspaceInfo FindWorkspace(List<IFilterDTO> visibleFilters)
        {
            var identifiers = visibleFilters.Select(f => f.FilterType.ToFiltersName()).ToList();
            return Workspaces.FirstOrDefault(w => w.IdentifierLayers != null && w.IdentifierLayers.SequenceEqual(identifiers));
        }

        /// <summary>
        /// Saves the group's visible filters as a new user workspace and returns its identifier;
        /// null when the file could not be written.
        /// </summary>
        public string Save(string name, IFiltersGroupDTO filtersGroup)
        {
            var identifiers = filtersGroup.Filters.Where(f => !f.IsHidden).Select(f => f.FilterType.ToFiltersName()).ToList();
            var workspace = new WorkspaceInfo(name, identifiers);
            try
            {
                Directory.CreateDirectory(_userWorkspacesPath);
                using (var stream = File.Create(GetFilePath(workspace.Identifier)))
                {
                    PList.Save(workspace.GetDictionaryNode(), stream, PListFormat.Xml);
                }
            }
            catch (Exception)
            {
                return null;
            }

            lock (_sync)
            {
                _userWorkspaces.Add(workspace);
            }

            return workspace.Identifier;
        }

        /// <summary>
        /// Deletes a user workspace and its file; false for a standard or unknown one. A deleted
        /// default workspace stops being the default.
        /// </summary>
        public bool Delete(string workspaceId)
        {
            lock (_sync)
            {
                if (_userWorkspaces.RemoveAll(w => w.Identifier == workspaceId) == 0)
                {
                    return false;
                }
            }

            var path = GetFilePath(workspaceId);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            if (AppStorages.AppSettings.DefaultWorkspaceId == workspaceId)
            {
                AppStorages.AppSettings.SetDefaultWorkspaceId(null);
            }

            return true;
        }

        public void SetDefaultWorkspaceId(string workspaceId)
        {
            AppStorages.AppSettings.SetDefaultWorkspaceId(workspaceId);
        }

        /// <summary>
        /// The chosen default while that workspace exists, else the first workspace's identifier,
        /// or null with no workspaces at all.
        /// </summary>
        public string GetDefaultWorkspaceId()
        {
            var workspaces = Workspaces;
            var defaultId = AppStorages.AppSettings.DefaultWorkspaceId;
            if (!string.IsNullOrEmpty(defaultId) && workspaces.Any(w => w.Identifier == defaultId))
            {
                return defaultId;
            }

            return workspaces.FirstOrDefault()?.Identifier;
        }

        /// <summary>
        /// Null for an unknown workspace.
        /// </summary>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(string workspaceId, LayerTypeEnum layerType, bool isRaw)
        {
            var workspace = GetWorkspace(workspaceId);
            return workspace == null ? null : GetWorkspaceFiltersGroup(workspace, layerType, isRaw);
        }

        /// <summary>
        /// One filter per identifier the catalogue knows, with its sub-filters, named by the raw
        /// name on raw images when the catalogue has one, and holding copies of the catalogue's
        /// default effects. The group carries the workspace's identifier and name and a new uuid.
        /// </summary>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace, LayerTypeEnum layerType, bool isRaw)
        {
            var filters = new List<IFilterDTO>();
            foreach (var identifier in workspace.IdentifierLayers ?? new List<string>())
            {
                var filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(identifier);
                if (filterInfo != null)
                {
                    filters.Add(CreateFilter(filterInfo, layerType, isRaw));
                }
            }

            return new FiltersGroupDTO
            {
                Name = workspace.Name,
                GroupIdentifier = workspace.Identifier,
                Uuid = Guid.NewGuid().ToString(),
                Filters = filters
            };
        }

        private IFilterDTO CreateFilter(AdjustmentLayerInfo filterInfo, LayerTypeEnum layerType, bool isRaw)
        {
            var name = isRaw && !string.IsNullOrEmpty(filterInfo.NameRaw) ? filterInfo.NameRaw : filterInfo.Name;
            var filter = new FilterDTO(filterInfo.FilterType, name, 0, 0, false, 0)
            {
                Effects = filterInfo.GetEffects(layerType, isRaw).Select(effect => (IEffectDTO)effect.Clone()).ToList(),
                SubFilters = filterInfo.Child?.Where(child => child != null).Select(child => CreateFilter(child, layerType, isRaw)).ToList()
            };
            return filter;
        }

        private string GetFilePath(string workspaceId)
        {
            return Path.Combine(_userWorkspacesPath, workspaceId + FileExtension);
        }
    }
}
