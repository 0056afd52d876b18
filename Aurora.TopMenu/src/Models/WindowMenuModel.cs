/*
 * Handles the Window menu. Two actions set the main window's state directly. A new-document
 * subscription tells listeners, on the UI thread, which file name to show and whether extra plugin
 * items should be enabled. Both notifications are raised in that order each time a document is
 * created.
 */
using System;
using System.Windows;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class WindowMenuModel
    {
        #region Private fields

        protected readonly IEventAggregator _eventAggregator;

        #endregion Private fields


        #region Public Methods

        public WindowMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        /// <summary>
        /// Sets the state to Maximized rather than toggling it, so calling it on a window that is
        /// already maximized leaves the window unchanged.
        /// </summary>
        public void Zoom()
        {
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
        }

        public void Minimize()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Plain public fields, so assigning either one replaces its earlier handler.
        /// FileNameChanged receives the name and ExtraPluginsEnabledChanged receives the flag.
        /// </summary>
        public Action<string> FileNameChanged;
        public Action<bool> ExtraPluginsEnabledChanged;

        #endregion Public Methods


        #region Private methods

        private void Init()
        {
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
        }

        /// <summary>
        /// A null document gives an empty file name and a false plugin flag. Otherwise the name
        /// comes from the document's image info, and plugins are enabled only when that image info
        /// can be reached through the storage.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            var fileName = document?.ImageStorage?.ImageInfo == null ? string.Empty : document.ImageStorage.ImageInfo.FileName;
            RaiseFileNameChanged(fileName);

            var pluginsEnabled = document?.ImageStorage?.ImageInfo != null;
            RaiseExtraPluginsEnabledChanged(pluginsEnabled);
        }

        private void RaiseFileNameChanged(string fileName)
        {
            FileNameChanged?.Invoke(fileName);
        }

        private void RaiseExtraPluginsEnabledChanged(bool pluginsEnabled)
        {
            ExtraPluginsEnabledChanged?.Invoke(pluginsEnabled);
        }

        #endregion Private methods
    }
}
