/*
 * Saves, deletes and marks the default workspace of filter settings in the shared
 * AppStorages.WorkspacesList. It asks the UI controller to raise a list-changed notification
 * whenever the list itself changes. Setting the default raises nothing.
 */
using Common.Core.Containers;
using Common.Core.Controllers;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Diagnostics;

namespace Common.Core.Managers
{
    public class WorkspacesManager
    {
        private IEventAggregator _eventAggregator;
        private UIController _uiController;

        public WorkspacesManager(UIController uiController)
        {
            _uiController = uiController;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup)
        {
            // The storage creates the id, and it is returned so the caller can later delete the
            // workspace or make it the default.
            var id = AppStorages.WorkspacesList.Save(newWorkspaceName, filtersGroup);
            _uiController.RaiseWorkspacesListChanged();
            return id;
        }

        public void DeleteWorkspace(string workspaceId)
        {
            // The notification is raised only when Delete reports success, so an unknown id
            // changes nothing and notifies no one.
            if (AppStorages.WorkspacesList.Delete(workspaceId))
            {
                _uiController.RaiseWorkspacesListChanged();
            }
        }

        public void SetDefaultWorkspace(string workspaceId)
        {
            AppStorages.WorkspacesList.SetDefaultWorkspaceId(workspaceId);
        }
    }
}
