/*
 * Builds the start-screen control and binds it to a freshly made LoadDialogViewModel, so each
 * instance of this view gets its own view model, its own commands and a fresh binding of the
 * shared handlers.
 */
#region Using Directives

using Aurora.LoadDialog.ViewModels;

using System.Windows.Controls;

#endregion

namespace Aurora.LoadDialog.Views
{
    /// <summary>
    /// Description for LoadDialogView.
    /// </summary>
    public partial class LoadDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the LoadDialogView class.
        /// </summary>
        public LoadDialogView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        #region Private Method

        private void LoadDataContext()
        {
            DataContext = new LoadDialogViewModel();
        }

        #endregion
    }
}
