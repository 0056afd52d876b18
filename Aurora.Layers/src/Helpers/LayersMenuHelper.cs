/*
 * Builds the entries of the layers panel's menus and holds the one layer-menu model and command
 * set that all of them use. An entry's command is given the entry itself, so ItemData says what
 * the command is for: the view model of the layer (or of the panel, meaning its current layer),
 * or, in the blend mode and image mapping sub-menus, a parameter object naming the mode and that
 * view model. A blend mode entry previews its mode while it is pointed at. The blend modes
 * offered are the ones BlendModeEnumConverter names, in its order.
 */
using System.Linq;
using System.Windows.Input;
using Aurora.Layers.Commands;
using Aurora.Layers.DataModels;
using Aurora.Layers.Models;
using Common.Infrastructure.Common.Converter;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using MiplWrapper;

namespace Aurora.Layers.Helpers
{
    public static class LayersMenuHelper
    {
        private static readonly BlendModeEnum[] BlendModes =
        {
            BlendModeEnum.BlendNormal,
            BlendModeEnum.BlendMultiply,
            BlendModeEnum.BlendColorBurn,
            BlendModeEnum.BlendScreen,
            BlendModeEnum.BlendOverlay,
            BlendModeEnum.BlendSoftLight,
            BlendModeEnum.BlendDarken,
            BlendModeEnum.BlendHardLight,
            BlendModeEnum.BlendLighten,
            BlendModeEnum.BlendDifference,
            BlendModeEnum.BlendSubtract,
            BlendModeEnum.BlendLuminosity,
            BlendModeEnum.BlendHue,
            BlendModeEnum.BlendColor
        };

        public static LayerMenuCommandsModel LayerMenuCommandsModel { get; } = new LayerMenuCommandsModel();

        public static LayersMenuCommands LayerMenuCommands { get; } = new LayersMenuCommands(LayerMenuCommandsModel);

        public static CommonMenuItem CreateSimpleMenuItem(string name, ICommand command, MenuItemTypeEnum menuItemType, object itemData)
        {
            return new CommonMenuItem
            {
                Name = name,
                Command = command,
                MenuItemType = menuItemType,
                ItemData = itemData
            };
        }

        public static CommonMenuItem CreateSeparator()
        {
            return new CommonMenuItem { MenuItemType = MenuItemTypeEnum.Separator };
        }

        public static CommonMenuItem CreateMaskMenuItem(object viewModel, CommonMenuItem[] children)
        {
            var maskMenuItem = CreateSimpleMenuItem("Mask".Translate(), null, MenuItemTypeEnum.Enabled, viewModel);
            maskMenuItem.Children = children;
            return maskMenuItem;
        }

        public static CommonMenuItem CreateBlendModeMenuItem(MenuItemTypeEnum menuItemType, object viewModel)
        {
            var blendModeMenuItem = CreateSimpleMenuItem("Blend Mode".Translate(), null, menuItemType, viewModel);
            blendModeMenuItem.Children = BlendModes.Select(mode =>
            {
                var item = CreateSimpleMenuItem(mode.GetName(), LayerMenuCommands.SetBlendModeCommand, MenuItemTypeEnum.Enabled, new MenuItemBlendModeCommandParameters(viewModel, mode));
                item.PreviewCommand = LayerMenuCommands.PreviewBlendModeCommand;
                return item;
            }).ToArray();
            return blendModeMenuItem;
        }

        public static CommonMenuItem CreateImageMappingMenuItem(object viewModel)
        {
            var imageMappingMenuItem = CreateSimpleMenuItem("Image Mapping".Translate(), null, MenuItemTypeEnum.Enabled, viewModel);
            imageMappingMenuItem.Children = new[]
            {
                CreateImageMappingModeMenuItem("Blend".Translate(), ImageMappingModes.Blend, viewModel),
                CreateImageMappingModeMenuItem("Fill Image".Translate(), ImageMappingModes.FillImage, viewModel),
                CreateImageMappingModeMenuItem("Stretch Both Sides".Translate(), ImageMappingModes.StretchBothSides, viewModel)
            };
            return imageMappingMenuItem;
        }

        private static CommonMenuItem CreateImageMappingModeMenuItem(string name, ImageMappingModes mode, object viewModel)
        {
            return CreateSimpleMenuItem(name, LayerMenuCommands.SetImageMappingCommand, MenuItemTypeEnum.Enabled, new MenuItemImageMappingCommandParameter(viewModel, mode));
        }
    }
}
