/*
 * Backs the File menu: open, save, export, print, batch, preset packs, plugin installation, folder
 * shortcuts and exit. Open, save, the folder shortcuts and exit run the mediator's file commands.
 * Export is requested by publishing an event, and Print works on the document captured from the
 * last new-document event. Two flags gate items: a document-command flag recomputed on every
 * module switch and a plugin-install flag computed once from permissions. Both flags are first
 * computed inside the constructor, before any handler can attach, so a view needs to read the
 * GetCan methods once after construction.
 */
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Plugin;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class FileMenuModel
    {
        #region Private Fields
        protected readonly IEventAggregator _eventAggregator;
        private readonly IPluginManager _pluginManager;
        /// <summary>
        /// True only while the current module is one of the editing modules listed in
        /// SetCanExecuteDocumentCommand.
        /// </summary>
        private bool _canExecuteDocumentCommand;
        /// <summary>
        /// Computed once in InitCanExecutes and never updated afterward.
        /// </summary>
        private bool _canShowPluginInstallView;
        /// <summary>
        /// The last document delivered by the new-document event; it is null until one arrives.
        /// </summary>
        private IImageDocument _document;

        #endregion Private Fields

        #region Public Methods
        public FileMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;
            Init();
        }

        /// <summary>
        /// Open and Save take both the action and its enablement from the file commands, unlike the
        /// items gated by this model's own flags.
        /// </summary>
        public void OpenFiles()
        {
            _fileCommands.Open.Execute();
        }

        public void Save()
        {
            _fileCommands.Save.Execute();
        }

        public bool GetCanOpenFiles()
        {
            return _fileCommands.Open.CanExecute();
        }

        public bool GetCanSaveDocument()
        {
            return _fileCommands.Save.CanExecute();
        }

        /// <summary>
        /// Only publishes a request; the dialog is opened by whichever subscriber handles
        /// OpenExportDialog.
        /// </summary>
        public void Export()
        {
            _eventAggregator.GetEvent<OpenExportDialog>().Publish();
        }

        public void Print()
        {
            if (_document == null) return;

            // Prints the document's current image from its image storage; nothing is read from
            // disk here.
            PrintHelper.Print(_document.ImageStorage.ImageCurrent.Image);
        }

        public void AddCustomPresetPack()
        {
            AuroraImageDocumentContainer.Instance.LoadNewGroupPreset();
        }

        /// <summary>
        /// Looks up the mediator container on every call; only the file commands are cached.
        /// </summary>
        public void ShowBatch()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().BatchCommands.ShowBatch.Execute();
        }

        public void ShowPluginInstallView()
        {
            _pluginManager.ShowInstallWindow();
        }

        public bool GetCanShowPluginInstallView()
        {
            return _canShowPluginInstallView;
        }

        /// <summary>
        /// Close is taken from a fresh lookup of the container rather than from the cached
        /// _fileCommands.
        /// </summary>
        public void Exit()
        {
            var container = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            container.FilesCommands.Close.Execute();
        }

        #endregion Public Methods

        #region Private Methods

        private void Init()
        {

            // Runs before the subscriptions, so the initial module is read from the navigation
            // manager rather than taken from an event.
            InitCanExecutes();

            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);

            var mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _fileCommands = mediatorContainer.FilesCommands;
        }

        /// <summary>
        /// Stores the document for Print and raises the document-command notification. The flag is
        /// not recomputed here, because it depends only on the module.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
            RaiseCanExecuteDocumentCommand();
        }

        #endregion Private Methods


        #region Public interfaces

        public bool GetCanExecuteDocumentCommand()
        {
            return _canExecuteDocumentCommand;
        }

        #endregion Public interfaces


        #region Private methods

        /// <summary>
        /// Сheck on module mode
        /// </summary>
        private void InitCanExecutes()
        {
            // Reads the module that is active right now, so a model built after navigation has
            // already happened still starts with the right flag.
            NavigationToViewEnum Current = NavigationManager.Instance.GetCurrentModule();

            SetCanExecuteDocumentCommand(Current);
            SetCanShowPluginInstallView();


        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            SetCanExecuteDocumentCommand(mode);
            // The Open relay's rule goes by the module, so Open is re-checked on every switch.
            CanOpenFilesChanged?.Invoke();
        }


        private void SetCanExecuteDocumentCommand(NavigationToViewEnum mode)
        {
            // Cleared first. For example, MappingsModule enables document commands, while a module
            // outside the list leaves them disabled.
            _canExecuteDocumentCommand = false;

            switch (mode)
            {
                case NavigationToViewEnum.Editor:
                case NavigationToViewEnum.View3dModule:
                case NavigationToViewEnum.ContentModule:
                case NavigationToViewEnum.ColorModule:
                case NavigationToViewEnum.EnhanceModule:
                case NavigationToViewEnum.LightModule:
                case NavigationToViewEnum.DetailModule:
                case NavigationToViewEnum.ColorAndToneModule:
                case NavigationToViewEnum.VintageCameraModule:
                case NavigationToViewEnum.VignetteAndBorderModule:
                case NavigationToViewEnum.RetouchModule:
                case NavigationToViewEnum.MappingsModule:
                    _canExecuteDocumentCommand = true;
                    break;
            }
            RaiseCanExecuteDocumentCommand();
        }

        private void SetCanShowPluginInstallView()
        {
            // Either of the two plugin-management permissions is enough to enable the install
            // item.
            _canShowPluginInstallView =
                ApplicationHelper.Instance.IsEnabled(PermissionEnum.PluginManagmentPlus4f) ||
                ApplicationHelper.Instance.IsEnabled(PermissionEnum.PluginManagmentMinus4f);

            CanShowPluginInstallViewChanged?.Invoke();
        }


        private void RaiseCanExecuteDocumentCommand()
        {
            CanExecuteDocumentCommand?.Invoke();
        }


        #endregion Private methods

        #region Events

        public System.Action CanOpenFilesChanged;
        public System.Action CanShowPluginInstallViewChanged;

        /// <summary>
        /// Unlike the other notifications, this is a C# event, so outside code can only add or
        /// remove handlers. It is raised on module switches and on new documents.
        /// </summary>
        public event System.Action CanExecuteDocumentCommand;
        #endregion Events

        /// <summary>
        /// Assigned at the end of Init. Open, save and the two folder shortcuts go through it.
        /// </summary>
        private Common.Infrastructure.Mediators.Abstract.FilesCommandManager _fileCommands;

        public void ShowWorkspacesFolder()
        {
            _fileCommands.OpenWorkspacesFolder.Execute();
        }

        public void ShowPresetsFolder()
        {
            _fileCommands.OpenPresetsFolder.Execute();
        }
    }
}
