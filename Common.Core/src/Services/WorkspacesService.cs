/*
 * Saves, deletes, applies and marks as default the filter workspaces of the current layer. Saving
 * stores the layer's filters group through WorkspacesManager and then applies the new workspace.
 * Applying looks the workspace up in AppStorages, sets it on the current layer and records a
 * history step. It also switches the view to history info when a filter-editing screen is open.
 * Reading the current layer and changing its workspace happen under one lock shared by these
 * methods.
 */
using System;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
    public class WorkspacesService
    {
        private HistoryService _historyService;
        private ILayersManager _layersManager;
        private WorkspacesManager _workspacesManager;
        /// <summary>
        /// Guards the read of the current layer and the change made to it in the save, set and
        /// default methods.
        /// </summary>
        private object _syncObject;

        public WorkspacesService(HistoryService historyService, ILayersManager layersManager, WorkspacesManager workspacesManager)
        {
            if (historyService == null)
            {
                throw new ArgumentNullException(nameof(historyService));
            }
            if (layersManager == null)
            {
                throw new ArgumentNullException(nameof(layersManager));
            }
            if (workspacesManager == null)
            {
                throw new ArgumentNullException(nameof(workspacesManager));
            }
            _syncObject = new object();
            _historyService = historyService;
            _layersManager = layersManager;
            _workspacesManager = workspacesManager;
        }

        public void SaveWorkspace(string newWorkspaceName)
        {
            var workspaceId = string.Empty;
            // Only the save runs under the lock. The new workspace is applied afterwards by
            // SetWorkspace, which takes the lock again. Without a current layer nothing is saved.
            lock (_syncObject)
            {
                var currentLayer = _layersManager.CurrentLayer;
                if (currentLayer == null)
                {
                    return;
                }

                workspaceId = _workspacesManager.SaveWorkspace(newWorkspaceName, currentLayer.FiltersGroup);
            }
            // A null or empty identifier from the manager means nothing was saved, so nothing is
            // applied.
            if (!string.IsNullOrEmpty(workspaceId))
            {
                this.SetWorkspace(workspaceId);
            }
        }

        public void DeleteWorkspace(string workspaceId)
        {
            _workspacesManager.DeleteWorkspace(workspaceId);
        }

        public void SetWorkspace(string workspaceId)
        {
            lock (_syncObject)
            {
                var currentLayer = _layersManager.CurrentLayer;
                if (currentLayer == null)
                {
                    return;
                }

                var workspace = AppStorages.WorkspacesList.GetWorkspace(workspaceId);
                if (workspace == null)
                {
                    return;
                }

                // Reapplying the workspace the layer already uses is skipped unless
                // IsWorkspaceChanged is set, so no duplicate step is recorded.
                if (currentLayer.WorkspaceIdentifier == workspace.Identifier
                    && !currentLayer.IsWorkspaceChanged)
                {
                    return;
                }

                _layersManager.SetWorkspace(_layersManager.CurrentLayer.ID, workspaceId);

                var stepDescription = string.Format(TranslatorExtension.Translate("Workspace {0}: Selected"), workspace.Name);
                _historyService.AddStep(stepDescription, null, true);

                // From the preset, filter and transformation screens the view switches to history
                // info; other screens stay as they are.
                var module = NavigationManager.Instance.GetCurrentModule();
                if (module == NavigationToViewEnum.AddPreset ||
                    module == NavigationToViewEnum.EditPreset ||
                    module == NavigationToViewEnum.ViewPreset ||
                    module == NavigationToViewEnum.Filters ||
                    module == NavigationToViewEnum.Transformation)
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.HistoryInfo);
                }
            }
        }

        public void SetDefaultWorkspace()
        {
            lock (_syncObject)
            {
                var currentLayer = _layersManager.CurrentLayer;
                if (currentLayer == null)
                {
                    return;
                }

                // Only an identifier that still resolves in AppStorages is passed on as the
                // default.
                var workspace = AppStorages.WorkspacesList.GetWorkspace(currentLayer.WorkspaceIdentifier);
                if (workspace == null)
                {
                    return;
                }
                _workspacesManager.SetDefaultWorkspace(currentLayer.WorkspaceIdentifier);
            }
        }
    }
}
