/*
 * Second view over the same load logic: after loading its markup it creates its own
 * LoadDialogViewModel, whose constructor also rebinds the application-wide open, save, close and
 * batch handlers.
 */
#region Using Directives

using Aurora.LoadDialog.ViewModels;

using System.Windows.Controls;

#endregion

namespace Aurora.LoadDialog.Views
{
    /// <summary>
    /// Interaction logic for OpenImageView.xaml
    /// </summary>
    public partial class OpenImageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the OpenImageView class.
        /// </summary>
        public OpenImageView()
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
