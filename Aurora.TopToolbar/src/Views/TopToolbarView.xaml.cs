/*
 * The editor's top toolbar: builds its layout and gives it a new view model as its binding
 * source.
 */
using System.Windows.Controls;
using Aurora.TopToolbar.ViewModels;

namespace Aurora.TopToolbar.Views
{
    public partial class TopToolbarView : UserControl
    {
        public TopToolbarView()
        {
            InitializeComponent();
            DataContext = new TopToolbarViewModel();
        }
    }
}
