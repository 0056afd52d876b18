/*
 * Backs the Workspaces menu: the workspaces of AppStorages.WorkspacesList, applying one to the
 * current layer, saving the current layer's filters as a new workspace and deleting the current
 * layer's workspace (a standard one is never deleted). Each action goes to the current
 * document's WorkspacesService; without a document nothing happens. A change of
 * the list is announced through WorkspacesListChanged, so the menu can read it again.
 */
using System.Collections.Generic;
using Aurora.Core.Documents;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Services;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class WorkspacesMenuModel
    {
        private readonly IEventAggregator _eventAggregator;

        public WorkspacesMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<WorkspacesListChangedEvent>().Subscribe(OnWorkspacesListChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// The standard workspaces first, then the user's.
        /// </summary>
        public List<WorkspaceInfo> GetWorkspaces()
        {
            return AppStorages.WorkspacesList.Workspaces;
        }

        public void SetWorkspace(string workspaceId)
        {
            GetWorkspacesService()?.SetWorkspace(workspaceId);
        }

        public void SaveWorkspace(string newWorkspaceName)
        {
            GetWorkspacesService()?.SaveWorkspace(newWorkspaceName);
        }

        /// <summary>
        /// Deletes the workspace the current layer shows; WorkspacesList keeps a standard one.
        /// </summary>
        public void DeleteWorkspace()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            var currentLayer = document?.LayersManager?.CurrentLayer;
            if (currentLayer != null)
            {
                document.WorkspacesService.DeleteWorkspace(currentLayer.WorkspaceIdentifier);
            }
        }

        public System.Action WorkspacesListChanged;

        private WorkspacesService GetWorkspacesService()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument?.WorkspacesService;
        }

        private void OnWorkspacesListChanged()
        {
            WorkspacesListChanged?.Invoke();
        }
    }
}
