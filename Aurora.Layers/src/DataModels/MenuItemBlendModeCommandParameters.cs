/*
 * The data of one blend mode entry of a layers menu: the blend mode, and the view model whose
 * layer it is for (a LayerViewModel, a LayersViewModel whose current layer is meant, or a menu
 * item holding one of these).
 */
using MiplWrapper;

namespace Aurora.Layers.DataModels
{
    public class MenuItemBlendModeCommandParameters
    {
        public object ViewModel { get; private set; }

        public BlendModeEnum BlendMode { get; private set; }

        public MenuItemBlendModeCommandParameters(object viewModel, BlendModeEnum blendMode)
        {
            ViewModel = viewModel;
            BlendMode = blendMode;
        }
    }
}
