/*
 * Modal dialog for the name of a new workspace, opened by Workspaces > Save Workspace...; the main
 * window is its owner.
 */
using System.Windows;

namespace Aurora.TopMenu.Views
{
    public partial class SaveWorkspaceView : Window
    {
        public SaveWorkspaceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The typed name, or null when the dialog is cancelled or the name left blank.
        /// </summary>
        public string ShowView()
        {
            Owner = Application.Current.MainWindow;

            return ShowDialog() == true && !string.IsNullOrWhiteSpace(NameBox.Text) ? NameBox.Text : null;
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
