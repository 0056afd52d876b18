/*
 * Backs the rename dialog for a user preset: it holds the typed name, checks it against existing
 * user presets through PresetsService, and closes the owning window with a dialog result of true
 * only when the name is free. Cancel closes with false. Titles and labels are translated on each
 * read, with Aurora HDR wording when the app runs as Aurora.
 */
using System;
using System.Windows;
using Common.Core.Services;
using Common.MVVM;
using Prism.Commands;
using Common.Localizer.Helpers;
using Common.Infrastructure.Logics;

namespace Common.PresetsList.ViewModels
{
    public class RenamePresetViewModel : ObservableItem
    {

        #region fields
        private readonly PresetsService _presetsService;
        private string _name;
        private bool _isRaiseValidationError;

        private DelegateCommand<Window> _renameCommand;
        private DelegateCommand<Window> _closeCommand;

        #endregion

        #region .ctor
        public RenamePresetViewModel(PresetsService presetsService)
        {
            // A null service is rejected at once, since every rename attempt queries it.
            _presetsService = presetsService ??
                              throw new ArgumentNullException(nameof(presetsService));
        }
        #endregion

        #region properties
        public string ErrorMessage
        {
            get
            {
                return TranslatorExtension.Translate("This name is already taken");
            }
        }

        public string RenamePreset
        {
            get
            {
                return ApplicationHelper.Instance.IsAurora
                        ? TranslatorExtension.Translate("Rename Aurora HDR Look")
                        : TranslatorExtension.Translate("Rename Preset");
            }
        }

        public string NewPresetName
        {
            get
            {
                return ApplicationHelper.Instance.IsAurora
                    ? TranslatorExtension.Translate("New Aurora HDR Look Name:")
                    : TranslatorExtension.Translate("New Preset Name:");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                    _renameCommand?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Set when the typed name is already taken; each rename attempt clears it first.
        /// </summary>
        public bool IsRaiseValidationError
        {
            get { return _isRaiseValidationError; }
            set
            {
                if (_isRaiseValidationError != value)
                {
                    _isRaiseValidationError = value;
                    RaisePropertyChanged(() => IsRaiseValidationError);
                }
            }
        }
        #endregion

        #region commands

        /// <summary>
        /// Takes the dialog window as its parameter so it can close it, and can run only while Name
        /// has non-blank text.
        /// </summary>
        public DelegateCommand<Window> RenameCommand
        {
            get
            {
                return _renameCommand ??
                       (_renameCommand = new DelegateCommand<Window>(RenameCommandExecute, RenameCommandCanExecute
                           ));
            }
        }

        public DelegateCommand<Window> CloseCommand
        {
            get
            {
                return _closeCommand ??
                       (_closeCommand = new DelegateCommand<Window>(CloseCommandExecute));
            }
        }

        private void CloseCommandExecute(Window parentView)
        {
            CloseView(parentView);
        }

        private void RenameCommandExecute(Window parentView)
        {
            // Clearing first means a second attempt with a taken name raises a fresh false-to-true
            // change. A taken name keeps the dialog open; a free one closes it with true.
            IsRaiseValidationError = false;

            if (IsPresetExist(Name))
            {
                IsRaiseValidationError = true;
                return;
            }
            CloseView(parentView, true);
        }

        private bool RenameCommandCanExecute(Window parentView)
        {
            // Null, empty and whitespace-only names disable the command.
            return !string.IsNullOrWhiteSpace(Name);
        }

        private void CloseView(Window view, bool isSucces = false)
        {
            // A null window is ignored; otherwise the dialog result is set before the window
            // closes.
            if (view == null)
            {
                return;
            }

            view.DialogResult = isSucces;
            view.Close();
        }
        #endregion

        #region private

        private bool IsPresetExist(string name)
        {
            return _presetsService.IsUserPresetExist(name);
        }
        #endregion
    }
}
