/*
 * Loads the dialog's XAML, then gives it a new HDRSelectViewModel as its data context, which the
 * popup reaches through HdrSettingsViewModel.
 */
using Aurora.HDRSelectDialog.ViewModels;
using System.Windows.Controls;

namespace Aurora.HDRSelectDialog.Views
{
    public partial class HDRSelectView : UserControl
    {
        public HDRSelectView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML bindings resolve against the new view
            // model.
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new HDRSelectViewModel();
            DataContext = viewModel;
        }
    }
}
