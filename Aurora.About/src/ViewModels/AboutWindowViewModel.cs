/*
 * Exposes the About model's version, registration text and developer list to the bindings, and
 * turns the dialog's buttons into commands. The close command calls back into the Close method
 * that the owning window supplied, so the view model never references a window type.
 */
using Aurora.About.Models;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Commands;
using System;

namespace Aurora.About.ViewModels
{
    /// <summary>
    /// View Model of About window
    /// </summary>
    internal class AboutWindowViewModel : ObservableItem
    {
        private AboutWindowModel _model;
        private Action _closeAction;

        public string ProductVersion { get { return _model.ProductVersion; } }
        public string ActivationCode { get { return _model.ActivationCode; } }
        /// <summary>
        /// Re-reads the embedded resource on every get, since no result is cached.
        /// </summary>
        public string DevelopersList { get { return _model.GetDevelopersList(); } }

        public AboutWindowViewModel(Action closeAction)
        {
            _closeAction = closeAction;
            _model = new AboutWindowModel();
        }
        
        private void OpenEvderiaCom()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlEvderiaCom);
        }

        private void OpenAcknowledgments()
        {
            // The path is relative, so it resolves against the current working directory.
            _model.OpenURL(@"Data\Resources\Acknowledgments.pdf");
        }

        private void CloseWindow()
        {
            if (_closeAction != null)
                _closeAction();
        }

        #region Commands

        private DelegateCommand _openEvderiaComCommand;
        /// <summary>
        /// Each command is created on first access and then cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand OpenEvderiaComCommand => _openEvderiaComCommand ?? (_openEvderiaComCommand = new DelegateCommand(OpenEvderiaCom));

        private DelegateCommand _closeWindowCommand;
        public DelegateCommand CloseWindowCommand => _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand(CloseWindow));

        private DelegateCommand _openAcknowledgmentsCommand;
        public DelegateCommand OpenAcknowledgmentsCommand => _openAcknowledgmentsCommand ?? (_openAcknowledgmentsCommand = new DelegateCommand(OpenAcknowledgments));
        
        #endregion
    }
}
