/*
 * Carries out the start screen's work against application-wide singletons: the document container
 * for opening, saving and cleaning documents, the navigation manager for switching modules,
 * UrlManager for links, and the command mediator for batch processing. It holds no document state
 * of its own, so every query reads the current document or module at the moment of the call.
 * Images to edit are handed over by storing their paths on the current document and then
 * navigating to the HDR select dialog, which merges them.
 */
#region Using Directives

using Aurora.Core.Documents;
using Common.BatchProcessing.Models;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

#endregion

namespace Aurora.LoadDialog.Models
{
    /// <summary>
    /// Description for LoadDialogModel.
    /// </summary>
    public class LoadDialogModel
    {
        #region Private Members

        /// <summary>
        /// Taken from the shared event container when the model is constructed.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Public Methods

        public LoadDialogModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// The paths are stored before navigating, so they are already set when the HDR select
        /// dialog is shown; nothing is validated here, so any filtering must happen in the caller.
        /// </summary>
        public void AddImage(string[] filePaths)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePathsToLoad = filePaths;
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.HDRSelectDialog);
        }

        /// <summary>
        /// True means the container opened the paths as a saved project; false tells callers to
        /// treat them as images.
        /// </summary>
        public bool OpenDocument(string[] filePaths)
        {
            return AuroraImageDocumentContainer.Instance.TryOpenDocumentFile(filePaths);
        }

        public bool GetIsDocumentFile(IEnumerable<string> files)
        {
            return AuroraImageDocumentContainer.Instance.GetIsDocumentFileToLoad(files);
        }

        /// <summary>
        /// Loads three bundled samples as one set. BaseDirectory normally ends with a separator, so
        /// each path becomes the app folder plus Data\Sample images\Sample N.jpg; whether the files
        /// exist is not checked here.
        /// </summary>
        public void OpenSampleImage()
        {
            var path1 = AppDomain.CurrentDomain.BaseDirectory + "Data\\Sample images\\Sample 1.jpg";
            var path2 = AppDomain.CurrentDomain.BaseDirectory + "Data\\Sample images\\Sample 2.jpg";
            var path3 = AppDomain.CurrentDomain.BaseDirectory + "Data\\Sample images\\Sample 3.jpg";
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePathsToLoad = new[] {path1, path2,path3};
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.HDRSelectDialog);
        }

        /// <summary>
        /// Runs the image-type filter on the UI dispatcher at Loaded priority; because Invoke is
        /// synchronous, the result is returned only after the delegate has run.
        /// </summary>
        public IEnumerable<string> CheckPathes(IEnumerable<string> filesPath)
        {
            IEnumerable<string> result = null;

            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                result = Common.Infrastructure.Common.ImageFileTypes.GetCorrectImagePathes(filesPath);
            }));
            return result;
        }

        public void BrowseTutorial()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlLoadImageTutorial);
        }

        public void BrowseUserGuide()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlLoadImageUserGuide);
        }

        public void BrowseMorePresets()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlLoadImageMorePresets);
        }

        public void BrowseLuminar()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlLoadImageLuminar);
        }

        #endregion

        /// <summary>
        /// Goes through the shared mediator rather than a direct call, so it runs whatever handler
        /// is bound to ShowBatch, which the view model sets to its navigation model.
        /// </summary>
        public void OpenBatchProcessing()
        {
            var CommonCommandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            CommonCommandMediatorContainer.BatchCommands.ShowBatch.Execute();
        }

        /// <summary>
        /// As an async void method it hands control back at the first await and gives the caller no
        /// task for observing completion.
        /// </summary>
        public async void SaveDocumentAsync(string fileName)
        {
            await AuroraImageDocumentContainer.Instance.SaveDocument(fileName);
        }

        public void SaveDocument(string fileName)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.DocumentManager.SaveDocument(fileName);
        }

        /// <summary>
        /// Only the listed modules allow opening, and any other module returns false.
        /// Open and ShareView are listed here but not in GetCanSaveDocument, so in
        /// those modules opening goes ahead without a save prompt.
        /// </summary>
        public bool CanLoadFile()
        {
            var navigationEnum = NavigationManager.Instance.GetCurrentModule();
            bool load = false;
            switch (navigationEnum)
            {
                case NavigationToViewEnum.Open:
                case NavigationToViewEnum.Editor:
                case NavigationToViewEnum.ShareView:
                case NavigationToViewEnum.BatchProcessingLoad:
                case NavigationToViewEnum.BatchProcessingHdrProperties:
                case NavigationToViewEnum.BatchProcessingProcess:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.ExportView:
                case NavigationToViewEnum.ExportViewPhotoshop:
                case NavigationToViewEnum.Login:
                    load = true;
                    break;
            }
            return load;
        }

        /// <summary>
        /// Both the SaveDocument permission and one of the listed modules are required; if either
        /// is missing the result is false.
        /// </summary>
        public bool GetCanSaveDocument()
        {
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.SaveDocument)) 
                return false;

            var save = false;
            var navigationEnum = NavigationManager.Instance.GetCurrentModule();
            switch (navigationEnum)
            {
                case NavigationToViewEnum.BatchProcessingHdrProperties:
                case NavigationToViewEnum.BatchProcessingLoad:
                case NavigationToViewEnum.BatchProcessingProcess:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Editor:
                case NavigationToViewEnum.ExportView:
                case NavigationToViewEnum.ExportViewPhotoshop:
                case NavigationToViewEnum.Login:
                    save = ApplicationHelper.Instance.IsEnabled(PermissionEnum.SaveDocument);
                    break;
            }
            return save;
        }

        /// <summary>
        /// Cleans the current document first, then closes the main window through the dispatcher at
        /// ApplicationIdle priority, so the close waits until pending higher-priority work has run,
        /// and Invoke blocks until it is done.
        /// </summary>
        public void Close()
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.CleanDocument();

            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.MainWindow.Close();
            
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);

        }

        /// <summary>
        /// A missing current document counts as having no unsaved changes, so the open and close
        /// paths skip the save prompt.
        /// </summary>
        public bool GetUnsavedChangesPresent()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument != null 
                   && AuroraImageDocumentContainer.Instance.CurrentImageDocument.GetUnsavedChangesPresent();
        }

        /// <summary>
        /// Supplies the filter string used by the save dialogs.
        /// </summary>
        public string GetExtensionForDocument()
        {
            return AuroraImageDocumentContainer.Instance.GetExtensionFilterForSaveFileDialog();
        }

        /// <summary>
        /// Reads the current document's name directly; the view model uses it for the save dialog
        /// and the default file name.
        /// </summary>
        public string GetDocumentName()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument.Name;
        }
    }
}
