/*
 * The data of one image mapping entry of a layers menu: how an image layer's picture is fitted to
 * the canvas, and the view model whose layer it is for, as in MenuItemBlendModeCommandParameters.
 */
using MiplWrapper;

namespace Aurora.Layers.DataModels
{
    public class MenuItemImageMappingCommandParameter
    {
        public object ViewModel { get; private set; }

        public ImageMappingModes Mode { get; private set; }

        public MenuItemImageMappingCommandParameter(object viewModel, ImageMappingModes mode)
        {
            ViewModel = viewModel;
            Mode = mode;
        }
    }
}
