/*
 * Answers File > Export. It keeps the document of the last NewDocumentCreated event and, on
 * OpenExportDialog, shows the export dialog for that document over the main window; before any
 * document exists the request does nothing. Its subscriptions keep it alive, so the start makes
 * one, once, after the event aggregator exists.
 */
using System.Windows;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.ExportDialog.ViewModels;
using Common.ExportDialog.Views;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.ExportDialog
{
    public class ExportDialogOpener
    {
        private IImageDocument _document;

        public ExportDialogOpener()
        {
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<OpenExportDialog>().Subscribe(OnOpenExportDialog, ThreadOption.UIThread, true);
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
        }

        private void OnOpenExportDialog()
        {
            if (_document == null)
            {
                return;
            }

            var dialog = new ExportDialogView
            {
                DataContext = new ExportDialogViewModel(_document),
                Owner = Application.Current.MainWindow
            };
            dialog.ShowDialog();
        }
    }
}
