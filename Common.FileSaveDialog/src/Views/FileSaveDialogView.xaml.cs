/*
 * Modal dialog asking whether to save a document before leaving it: the caller sets its
 * DataContext and owner and shows it with ShowDialog.
 */
using System.Windows;

namespace Common.FileSaveDialog.Views
{
    /// <summary>
    /// Interaction logic for FileSaveDialogView.xaml
    /// </summary>
    public partial class FileSaveDialogView : Window
    {
        public FileSaveDialogView()
        {
            InitializeComponent();
        }
    }
}
