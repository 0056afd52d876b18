/*
 * One entry of a pop-up menu as the menu templates bind it: a name, the command it runs, its kind
 * (an item or a separator) and an icon with the size to show it at. An entry made without
 * arguments is a separator, and one made from a name and a command is an item; an entry may carry
 * a tag saying what it stands for.
 */
using System.Windows.Input;
using System.Windows.Media;
using Common.MVVM.DataModels.Enums;

namespace Common.MVVM.DataModels
{
    public class CommonMenuItem
    {
        public CommonMenuItem()
        {
            MenuItemType = MenuItemTypeEnum.Separator;
        }

        public CommonMenuItem(string name, ICommand command)
        {
            Name = name;
            Command = command;
            MenuItemType = MenuItemTypeEnum.Item;
        }

        /// <summary>
        /// An entry with an icon shown at the given size; the tag says what the entry stands for.
        /// </summary>
        public CommonMenuItem(object tag, string name, ICommand command, MenuItemTypeEnum menuItemType, ImageSource image, double widthImage, double heightImage)
        {
            Tag = tag;
            Name = name;
            Command = command;
            MenuItemType = menuItemType;
            Image = image;
            WidthImage = widthImage;
            HeightImage = heightImage;
        }

        public object Tag { get; set; }

        public string Name { get; set; }

        public ICommand Command { get; set; }

        public MenuItemTypeEnum MenuItemType { get; set; }

        public ImageSource Image { get; set; }

        public double WidthImage { get; set; }

        public double HeightImage { get; set; }
    }
}
