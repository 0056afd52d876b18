/*
 * Drives the start screen by turning button clicks, drag and drop and application-wide commands
 * into calls on LoadDialogModel, which does the document, navigation and link work. Construction
 * runs Init, which builds the model and a reusable multi-select open dialog, captures the version
 * text, and binds the shared mediator's open, save, close and batch handlers to this instance.
 * Opening and closing both check for unsaved changes first and, when saving is allowed, go through
 * a modal save dialog that is handed the follow-up action. Opened paths are tried as project
 * documents before being treated as images.
 */
#region Using Directives

using Aurora.Core.Documents;
using Aurora.LoadDialog.Models;
using Common.FileSaveDialog.ViewModels;
using Common.FileSaveDialog.Views;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Plugin;
using Prism.Commands;

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;

#endregion

namespace Aurora.LoadDialog.ViewModels
{
    /// <summary>
    /// Description for LoadDialogViewModel.
    /// </summary>
    public class LoadDialogViewModel : ObservableItem
    {
        /// <summary>
        /// Created in Init; every command and mediator handler below delegates to it.
        /// </summary>
        private LoadDialogModel _model;
        /// <summary>
        /// Built once with the filter for supported formats and reused for every open, not
        /// recreated per click.
        /// </summary>
        private OpenFileDialog _openFileDialog;

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        private DelegateCommand<object> _dropCommand;

        public DelegateCommand<object> DropCommand =>
                   _dropCommand ?? (_dropCommand = new DelegateCommand<object>(DropCommandExecute));

        private DelegateCommand _loadCommand;

        public DelegateCommand LoadCommand =>
            _loadCommand ?? (_loadCommand = new DelegateCommand(LoadCommandExecute));

        private DelegateCommand _loadSampleImageCommand;

        public DelegateCommand LoadSampleImageCommand =>
                   _loadSampleImageCommand ?? (_loadSampleImageCommand = new DelegateCommand(LoadSampleImageCommandExecute));

        private DelegateCommand _browseTutorialCommand;
        public DelegateCommand BrowseTutorialCommand =>
            _browseTutorialCommand ??(_browseTutorialCommand = new DelegateCommand(BrowseTutorialCommandExecute));

        private DelegateCommand _browseUserGuideCommand;

        public DelegateCommand BrowseUserGuideCommand =>
            _browseUserGuideCommand ?? (_browseUserGuideCommand = new DelegateCommand(BrowseUserGuideCommandExecute));

        private DelegateCommand _browseMorePresetsCommand;

        public DelegateCommand BrowseMorePresetsCommand =>
                    _browseMorePresetsCommand ?? (_browseMorePresetsCommand = new DelegateCommand(BrowseMorePresetsCommandExecute));

        private DelegateCommand _browseLuminarCommand;

        public DelegateCommand BrowseLuminarCommand =>
                 _browseLuminarCommand ?? (_browseLuminarCommand = new DelegateCommand(BrowseLuminarCommandExecute));

        private DelegateCommand _batchProcessingCommand;

        /// <summary>
        /// Wraps the model method, which fires the mediator's ShowBatch command bound in
        /// InitCommandMediators, so this button and the shared command reach the same handler.
        /// </summary>
        public DelegateCommand BatchProcessingCommand =>
            _batchProcessingCommand ?? (_batchProcessingCommand = new DelegateCommand(_model.OpenBatchProcessing));

        #endregion

        #region Public Properties

        /// <summary>
        /// Filled once in Init; the property has no setter and raises no change notification.
        /// </summary>
        private string _version;

        public string Version
        {
            get
            {
                return _version;
            }
        }
        /// <summary>
        /// The doubled backslash leaves a literal backslash followed by n in the key handed to
        /// Translate, which the translator turns into a line break.
        /// </summary>
        public string StartVideoTutorials
        {
            get
            {
                return "Learn all about Aurora HDR\\nin our learning center".Translate();
            }
        }

        public string ToolsHumanLanguage
        {
            get
            {
                return "A detailed and clear guide\\nto tools and features".Translate();
            }
        }

        public string CheckAuroraPresets
        {
            get
            {
                return "Get free and premium\\nAurora HDR looks to\\nenhance your photos"
                    .Translate().ReplaceAppName();
            }
        }

        public string MeetLuminar
        {
            get
            {
                return "Meet the world's best photo\\neditor".Translate();
            }
        }

        public LoadDialogViewModel()
        {
            Init();
        }

        #endregion

        #region Private Method

        private void Init()
        {
            _model = new LoadDialogModel();
            // The filter string is read from the document container once, here, and stays fixed
            // for this dialog's lifetime.
            _openFileDialog =  OpenFileDialogHelper
                .CreateMultiOpenFileDialog(AuroraImageDocumentContainer.Instance.GetExtensionFilterForOpenFileDialog());
            _version = ApplicationHelper.Instance.FullAppVersion;

            InitCommandMediators();
        }

        private void InitCommandMediators()
        {
            // The mediator is shared across the application, and each new instance assigns these
            // handlers again, so the assignments from the most recently constructed view model are
            // the ones in place.
            var commonCommandMediatorContainer = CommandMediatorContainer.Instance
                .GetMediator<ICommonCommandMediatorContainer>();
            commonCommandMediatorContainer.FilesCommands.Open.ActionExecute = LoadCommandExecute;
            commonCommandMediatorContainer.FilesCommands.Open.FunctionCanExecute = LoadCommandCanCanExecute;
            commonCommandMediatorContainer.FilesCommands.SaveAsync.ActionExecute = SaveDocumentAsync;
            commonCommandMediatorContainer.FilesCommands.SaveAsync.FunctionCanExecute = CanSaveDocument;
            commonCommandMediatorContainer.FilesCommands.Save.ActionExecute = SaveDocument;
            commonCommandMediatorContainer.FilesCommands.Close.ActionExecute = CloseApplication;

            // A new navigation model is made per instance and is reachable only through the
            // delegates bound to it below.
            var navigationModel = new Common.BatchProcessing.Models.NavigationModel();
            commonCommandMediatorContainer.BatchCommands.CloseBatch.ActionExecute = navigationModel.CloseBatch;
            commonCommandMediatorContainer.BatchCommands.ShowBatch.ActionExecute = navigationModel.ShowBatch;
            commonCommandMediatorContainer.BatchCommands.ShowBatch.FunctionCanExecute = navigationModel.CanShowBatch;
        }

        /// <summary>
        /// When saving is allowed and there are unsaved changes, the save dialog is shown modally
        /// and handed OpenImageDialog, so the file dialog opens only if that dialog's view model
        /// calls it; otherwise the file dialog opens at once.
        /// </summary>
        private void LoadCommandExecute()
        {
            if (CanSaveDocument() && _model.GetUnsavedChangesPresent())
            {
                var saveDialog = new FileSaveDialogView();
                var saveDialogViewModel = new FileSaveDialogViewModel(_model.GetDocumentName(), OpenImageDialog);
                saveDialogViewModel.HasUnsavedChanges = _model.GetUnsavedChangesPresent;
                saveDialog.DataContext = saveDialogViewModel;
                // Setting the owner keeps the modal dialog above the main window.
                saveDialog.Owner = System.Windows.Application.Current.MainWindow;
                saveDialog.ShowDialog();
            }
            else
                OpenImageDialog();
        }

        private void OpenImageDialog()
        {
            // Cancel leaves everything unchanged. Otherwise the whole selection is first offered
            // as a project document, and only when that returns false are the same paths passed on
            // as images to edit.
            if (_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (!_model.OpenDocument(_openFileDialog.FileNames))
                {
                    _model.AddImage(_openFileDialog.FileNames);
                }
            }
        }

        private bool LoadCommandCanCanExecute()
        {
            return _model.CanLoadFile();
        }

        /// <summary>
        /// Stops when saving is not allowed, then pre-fills the prompt with the document name minus
        /// its extension, e.g. "Beach.tif" becomes "Beach", leaving the extension to the filter.
        /// </summary>
        private void SaveDocumentAsync()
        {
            if (!CanSaveDocument())
                return;

            var saveFileDialog = Common.Infrastructure.Common.SaveFileDialogHelper
                .CreateSaveDialog(_model.GetExtensionForDocument());
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(_model.GetDocumentName());
            // This is the only step that differs from SaveDocument: the model starts the save
            // without waiting for it here.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                _model.SaveDocumentAsync(saveFileDialog.FileName);
        }

        /// <summary>
        /// Same flow as SaveDocumentAsync, except the model saves through the current document's
        /// manager in a plain call.
        /// </summary>
        private void SaveDocument()
        {
            if (!CanSaveDocument())
                return;

            var saveFileDialog = Common.Infrastructure.Common.SaveFileDialogHelper
                .CreateSaveDialog(_model.GetExtensionForDocument());
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(_model.GetDocumentName());
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                _model.SaveDocument(saveFileDialog.FileName);
        }

        private bool CanSaveDocument()
        {
            return _model.GetCanSaveDocument();
        }

        /// <summary>
        /// Plugin mode is checked first and applies even when saving is otherwise disallowed; it
        /// uses the dialog overload that takes the close action and the plugin flag. Outside plugin
        /// mode the dialog appears only when saving is allowed, and with no unsaved changes the
        /// model closes at once.
        /// </summary>
        private void CloseApplication()
        {
            if (PluginHelper.Instance.IsPluginMode && _model.GetUnsavedChangesPresent())
            {
                var saveDialog = new FileSaveDialogView();
                var saveDialogViewModel = new FileSaveDialogViewModel(_model.Close, PluginHelper.Instance.IsPluginMode);
                saveDialog.DataContext = saveDialogViewModel;
                saveDialog.Owner = System.Windows.Application.Current.MainWindow;
                saveDialog.ShowDialog();
            }

            else if (CanSaveDocument() && _model.GetUnsavedChangesPresent())
            {
                var saveDialog = new FileSaveDialogView();
                var saveDialogViewModel = new FileSaveDialogViewModel(_model.GetDocumentName(), _model.Close);
                saveDialogViewModel.HasUnsavedChanges = _model.GetUnsavedChangesPresent;
                saveDialog.DataContext = saveDialogViewModel;
                saveDialog.Owner = System.Windows.Application.Current.MainWindow;
                saveDialog.ShowDialog();
            }
            else
                _model.Close();
        }

        private void LoadSampleImageCommandExecute()
        {
            _model.OpenSampleImage();
        }

        /// <summary>
        /// Takes the raw drag argument from the binding; anything that is not a WPF DragEventArgs,
        /// or carries no data, is ignored.
        /// </summary>
        private void DropCommandExecute(object file)
        {
            var dragData = (file as System.Windows.DragEventArgs)?.Data;
            if (dragData == null)
                return;

            // The second argument allows converted formats; the cast yields null when the data is
            // not a string array.
            string[] filePaths = dragData.GetData(System.Windows.Forms.DataFormats.FileDrop, true) as string[];
            if (_model.OpenDocument(filePaths))
                return;

            // Unlike the dialog path, dropped files reach the editor only when at least one path
            // passes the image-type check, and it is the original array, not the filtered list,
            // that is passed on.
            if (_model.CheckPathes(filePaths).Any())
                _model.AddImage(filePaths);
        }

        /// <summary>
        /// Each of the four link commands opens one address held by UrlManager.
        /// </summary>
        private void BrowseTutorialCommandExecute()
        {
            _model.BrowseTutorial();
        }

        private void BrowseUserGuideCommandExecute()
        {
            _model.BrowseUserGuide();
        }

        private void BrowseMorePresetsCommandExecute()
        {
            _model.BrowseMorePresets();
        }

        private void BrowseLuminarCommandExecute()
        {
            _model.BrowseLuminar();
        }

        /// <summary>
        /// Evaluated on every read by comparing the running edition with one ApplicationVersionEnum
        /// value; it raises no change notification.
        /// </summary>
        public bool IsAuroraExpress => ApplicationHelper.Instance.ApplicationVersion == ApplicationVersionEnum.AuroraExpress;
 
        #endregion
    }
}
