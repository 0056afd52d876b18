/*
 * The export dialog window; its DataContext is an ExportDialogViewModel. Cancel closes it, and
 * Export closes it through the view model before the export runs.
 */
using System.Windows;

namespace Common.ExportDialog.Views
{
    public partial class ExportDialogView : Window
    {
        public ExportDialogView()
        {
            InitializeComponent();
        }
    }
}
