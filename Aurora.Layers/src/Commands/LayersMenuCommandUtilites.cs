/*
 * Unwraps the objects a layers context menu passes as command parameters into the layer view
 * model, blend mode or image mapping mode they carry. A parameter may be a LayerViewModel, or a
 * LayersViewModel whose current layer is used. It may also be a blend-mode or image-mapping
 * parameter object that holds a view model, or a CommonMenuItem whose ItemData is one of these.
 * GetLayerViewModel and GetViewModelFromItemData call each other to peel these wrappers off one
 * level at a time, until a layer is reached or no known type remains. When nothing matches, every
 * lookup returns null or the enum's default value instead of throwing.
 */
using Aurora.Layers.DataModels;
using Aurora.Layers.ViewModels;
using Common.MVVM.DataModels;
using MiplWrapper;

namespace Aurora.Layers.Commands
{
    /// <inheritdoc />
    public class LayersMenuCommandUtilites
    {
        /// <summary>
        /// Gets layer view model from arguments, if it contains one.
        /// Currently know types of arguments:
        /// <para><see cref="LayerViewModel"/></para>
        /// <para><see cref="LayersViewModel"/></para>
        /// <para><see cref="MenuItemBlendModeCommandParameters"/></para>
        /// <para><see cref="MenuItemImageMappingCommandParameter"/></para>
        /// <para><see cref="CommonMenuItem"/> if <see cref="CommonMenuItem.ItemData"/> is one of the types listed above</para>
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public LayerViewModel GetViewModelFromArg(object arg)
        {
            // Cases are tried from top to bottom; a null argument matches none of them and falls
            // through to default, returning null.
            switch (arg)
            {
                case LayerViewModel viewModel:
                    return viewModel;
                case LayersViewModel viewModel:
                    return viewModel.CurrentLayer;
                // Parameter objects hold their own ViewModel, which may be either view model type
                // or a menu item, so it is resolved again through GetLayerViewModel.
                case MenuItemBlendModeCommandParameters parameters:
                    return GetLayerViewModel(parameters.ViewModel);
                case MenuItemImageMappingCommandParameter parameters:
                    return GetLayerViewModel(parameters.ViewModel);
                // The menu item is passed whole, not its ItemData; GetLayerViewModel then unwraps
                // ItemData through GetViewModelFromItemData.
                case CommonMenuItem commonMenuItem:
                    return GetLayerViewModel(commonMenuItem);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets layer view model from item data.
        /// Currently know types of arguments:
        /// <para><see cref="LayerViewModel"/></para>
        /// <para><see cref="LayersViewModel"/></para>
        /// <para><see cref="CommonMenuItem"/> if <see cref="CommonMenuItem.ItemData"/> is one of the types listed above</para>
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public LayerViewModel GetLayerViewModel(object itemData)
        {
            // A blend-mode or image-mapping parameter object passed directly here yields null,
            // unlike in GetViewModelFromArg; it is handled only when it sits inside a
            // CommonMenuItem.
            switch (itemData)
            {
                case LayerViewModel viewModel:
                    return viewModel;
                case LayersViewModel viewModel:
                    return viewModel.CurrentLayer;
                case CommonMenuItem commonMenuItem:
                    // Recurses through GetViewModelFromItemData, which may call back here with a
                    // parameter object's ViewModel; the chain ends at a LayerViewModel, a
                    // LayersViewModel or an unrecognised object.
                    return GetViewModelFromItemData(commonMenuItem.ItemData);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets blend mode from arguments, if it contains one.
        /// Currently know types of arguments:
        /// <para><see cref="MenuItemBlendModeCommandParameters"/></para>
        /// <para><see cref="CommonMenuItem"/> if <see cref="CommonMenuItem.ItemData"/> is one of the types listed above</para>
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public BlendModeEnum GetBlendModeFromArg(object arg)
        {
            // The argument is first tried as the parameter object itself; the nullable result
            // tells a real blend mode apart from no match.
            if (GetBlendModeFromItemData(arg) is BlendModeEnum blendMode)
            {
                return blendMode;
            }

            if (arg is CommonMenuItem commonMenuItem)
            {
                if (GetBlendModeFromItemData(commonMenuItem.ItemData) is BlendModeEnum commonMenuItemBlendMode)
                {
                    return commonMenuItemBlendMode;
                }
            }

            // Reached when neither the argument nor a menu item's ItemData carries a blend mode;
            // callers get the enum's default value and cannot tell this case from a real selection
            // of that value.
            return default(BlendModeEnum);
        }

        /// <summary>
        /// Gets blend mode from arguments, if it contains one.
        /// Currently known types of arguments:
        /// <para><see cref="MenuItemBlendModeCommandParameters"/></para>
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public static BlendModeEnum? GetBlendModeFromItemData(object itemData)
        {
            switch (itemData)
            {
                case MenuItemBlendModeCommandParameters parameters:
                    return parameters.BlendMode;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets image mapping mode from arguments, if it contains one.
        /// Currently know types of arguments:
        /// <para><see cref="CommonMenuItem"/> if <see cref="CommonMenuItem.ItemData"/> is one of the types listed below</para>
        /// <para><see cref="MenuItemImageMappingCommandParameter"/></para>
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public ImageMappingModes GetImageMappingModeFromArg(object arg)
        {
            // The argument is first tried as the parameter object itself, then as a
            // CommonMenuItem's ItemData; any other argument goes straight to the default value.
            if (GetImageMappingFromItemData(arg) is ImageMappingModes argMapping)
            {
                return argMapping;
            }

            if (arg is CommonMenuItem commonMenuItem)
            {
                if (GetImageMappingFromItemData(commonMenuItem.ItemData) is ImageMappingModes mapping)
                {
                    return mapping;
                }
            }

            return default(ImageMappingModes);
        }

        /// <summary>
        /// Gets image mapping mode from arguments, if it contains one.
        /// Currently know types of arguments:
        /// <para><see cref="MenuItemImageMappingCommandParameter"/></para>
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public ImageMappingModes? GetImageMappingFromItemData(object itemData)
        {
            switch (itemData)
            {
                case MenuItemImageMappingCommandParameter parameters:
                    return parameters.Mode;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets viewModel from item data.
        /// Currently know types of arguments:
        /// <para><see cref="MenuItemBlendModeCommandParameters"/></para>
        /// <para><see cref="MenuItemImageMappingCommandParameter"/></para>
        /// <para><see cref="LayerViewModel"/></para>
        /// <para><see cref="LayersViewModel"/></para>
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public LayerViewModel GetViewModelFromItemData(object itemData)
        {
            // Parameter objects are checked before the view model types; their ViewModel goes
            // through GetLayerViewModel, so it may be wrapped in a further CommonMenuItem.
            switch (itemData)
            {
                case MenuItemBlendModeCommandParameters parameters:
                    return GetLayerViewModel(parameters.ViewModel);
                case MenuItemImageMappingCommandParameter parameters:
                    return GetLayerViewModel(parameters.ViewModel);
                case LayerViewModel viewModel:
                    return viewModel;
                case LayersViewModel layersViewModel:
                    return layersViewModel.CurrentLayer;
                default:
                    return null;
            }
        }
    }
}
