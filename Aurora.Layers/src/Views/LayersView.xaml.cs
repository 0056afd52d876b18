/*
 * The layers panel: the document's layers from the top down, each with its mask tools button,
 * the current layer's opacity slider and blend mode button, and the add and layer-settings menus.
 * It makes its own LayersViewModel, so the command mediator container must be registered before
 * the view is created. A left click on a row selects that layer, or, on the current one, makes the
 * layer itself the current layout. Pointing at an entry that has a preview (the blend modes) runs
 * it, and closing a menu after a blend mode preview returns the layer to the mode it has.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Aurora.Layers.Commands;
using Aurora.Layers.ViewModels;
using Common.MVVM.DataModels;

namespace Aurora.Layers.Views
{
    public partial class LayersView : UserControl
    {
        private readonly LayersViewModel _viewModel;

        /// <summary>
        /// Set by a blend mode preview until the menu closes.
        /// </summary>
        private bool _isBlendModePreviewed;

        public LayersView()
        {
            InitializeComponent();
            _viewModel = new LayersViewModel();
            DataContext = _viewModel;
        }

        private void OpenMenuButtonClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.IsOpen = true;
        }

        private void LayerItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            _viewModel.ChangeSelectCommand.Execute(((FrameworkElement)sender).DataContext);
        }

        private void MenuEntryMouseEnter(object sender, MouseEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is CommonMenuItem item && item.PreviewCommand != null)
            {
                _isBlendModePreviewed = true;
                item.PreviewCommand.Execute(item);
            }
        }

        private void BlendModeMenuClosed(object sender, RoutedEventArgs e)
        {
            if (!_isBlendModePreviewed)
            {
                return;
            }

            _isBlendModePreviewed = false;
            LayersMenuStaticCommands.ReturnToSelectedBlendModeCommand.Execute(_viewModel);
        }
    }
}
