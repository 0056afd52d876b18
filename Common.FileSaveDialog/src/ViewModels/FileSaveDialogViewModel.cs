/*
 * View model of the dialog shown before leaving a document with unsaved changes: Save runs the
 * shared Files Save command and then, once the document is saved, the leaving action, Don't Save
 * runs only the leaving action, and Cancel stays. In plug-in mode the changes go back to the host
 * through Apply, not through a saved project, so the dialog only asks whether to leave without
 * them and offers no Save. Each command first closes the window passed as its parameter.
 */
using System;
using System.Windows;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Common.FileSaveDialog.ViewModels
{
    public class FileSaveDialogViewModel
    {
        /// <summary>
        /// What the caller goes on to do once the dialog is answered with Save or Don't Save, such
        /// as opening another image or closing the program.
        /// </summary>
        private readonly Action _leaveAction;

        private DelegateCommand<Window> _saveCommand;
        private DelegateCommand<Window> _dontSaveCommand;
        private DelegateCommand<Window> _cancelCommand;

        public DelegateCommand<Window> SaveCommand =>
            _saveCommand ?? (_saveCommand = new DelegateCommand<Window>(SaveCommandExecute));

        public DelegateCommand<Window> DontSaveCommand =>
            _dontSaveCommand ?? (_dontSaveCommand = new DelegateCommand<Window>(DontSaveCommandExecute));

        public DelegateCommand<Window> CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new DelegateCommand<Window>(CancelCommandExecute));

        public string Message { get; }

        public bool IsSaveVisible { get; }

        /// <summary>
        /// Asks the caller whether the document still has unsaved changes once Save has run.
        /// </summary>
        public Func<bool> HasUnsavedChanges { get; set; }

        /// <summary>
        /// Asks whether to save the named document before the action.
        /// </summary>
        public FileSaveDialogViewModel(string documentName, Action leaveAction)
        {
            _leaveAction = leaveAction;
            Message = string.Format("Do you want to save the changes to '{0}'?".Translate(), documentName);
            IsSaveVisible = true;
        }

        /// <summary>
        /// Outside plug-in mode this asks as the other constructor does, without a name.
        /// </summary>
        public FileSaveDialogViewModel(Action leaveAction, bool isPluginMode)
        {
            _leaveAction = leaveAction;
            Message = isPluginMode
                ? "The changes have not been applied. Close without them?".Translate()
                : "Do you want to save the changes?".Translate();
            IsSaveVisible = !isPluginMode;
        }

        /// <summary>
        /// The Save command shows its own file dialog and saves before it returns, so the action
        /// runs on the saved document; when that file dialog is cancelled, or the save fails, the
        /// document still has unsaved changes and the action does not run.
        /// </summary>
        private void SaveCommandExecute(Window dialogWindow)
        {
            dialogWindow.Close();
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Save.Execute();
            if (HasUnsavedChanges?.Invoke() != true)
                _leaveAction?.Invoke();
        }

        private void DontSaveCommandExecute(Window dialogWindow)
        {
            dialogWindow.Close();
            _leaveAction?.Invoke();
        }

        private void CancelCommandExecute(Window dialogWindow)
        {
            dialogWindow.Close();
        }
    }
}
