/*
 * Modal dialog for the name of a new user preset: the caller supplies the DataContext before
 * calling ShowView, which makes the main window its owner and returns the dialog result.
 */
using System.Windows;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for CreateNewUserPresetView.xaml
    /// </summary>
    public partial class CreateNewUserPresetView : Window
    {
        public CreateNewUserPresetView()
        {
            InitializeComponent();
        }

        public bool? ShowView()
        {
            Owner = Application.Current.MainWindow;

            return ShowDialog();
        }
    }
}
