/*
 * One entry of a pop-up menu as the menu templates bind it: a name, the command it runs, its kind
 * (an item or a separator) and an icon with the size to show it at.
 */
using System.Windows.Input;
using System.Windows.Media;
using Common.MVVM.DataModels.Enums;

namespace Common.MVVM.DataModels
{
    public class CommonMenuItem
    {
        public string Name { get; set; }

        public ICommand Command { get; set; }

        public MenuItemTypeEnum MenuItemType { get; set; }

        public ImageSource Image { get; set; }

        public double WidthImage { get; set; }

        public double HeightImage { get; set; }
    }
}
