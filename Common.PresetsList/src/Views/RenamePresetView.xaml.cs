/*
 * Modal rename dialog: the caller supplies the DataContext before calling ShowView, which makes
 * the main window its owner and returns the dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for RenamePresetView.xaml
    /// </summary>
    public partial class RenamePresetView : Window
    {
        public RenamePresetView()
        {
            InitializeComponent();
        }

        public new bool? ShowView()
        {
            Owner = Application.Current.MainWindow;

            return ShowDialog();
        }
    }
}
