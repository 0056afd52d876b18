/*
 * Builds the top menu control from its layout, then gives it a new view model as its binding
 * source.
 */
using System.Windows.Controls;

namespace Aurora.TopMenu.Views
{
    /// <summary>
    /// TopMenuView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TopMenuView : UserControl
    {
        public TopMenuView()
        {
            InitializeComponent();
            // Each view instance gets its own new view model.
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            ViewModels.TopMenuViewModel vm = new ViewModels.TopMenuViewModel();
            DataContext = vm;
        }
    }
}
