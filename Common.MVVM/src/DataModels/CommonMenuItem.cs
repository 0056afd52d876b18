/*
 * One entry of a pop-up menu as the menu templates bind it: a name, the command it runs, its kind
 * (an item, a separator or a caption) and an icon with the size to show it at. An entry made
 * without arguments is a separator, and one made from a name and a command is an item. An entry
 * may also stand for a piece of data, such as a file, with a command run while it is pointed at
 * and a check mark, and hold a sub-menu. Its name, command, kind and check mark tell the menu when
 * they change.
 */
using System.Windows.Input;
using System.Windows.Media;
using Common.MVVM.DataModels.Enums;

namespace Common.MVVM.DataModels
{
    public class CommonMenuItem : ObservableItem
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

        public CommonMenuItem(string name, ICommand command, MenuItemTypeEnum menuItemType)
        {
            Name = name;
            Command = command;
            MenuItemType = menuItemType;
        }

        public CommonMenuItem(string name, MenuItemTypeEnum menuItemType) : this(name, null, menuItemType)
        {
        }

        public CommonMenuItem(object itemData, string name, ICommand command, MenuItemTypeEnum menuItemType, ICommand previewCommand)
            : this(name, command, menuItemType)
        {
            ItemData = itemData;
            PreviewCommand = previewCommand;
        }

        /// <summary>
        /// An entry with an icon shown at the given size, standing for the given data.
        /// </summary>
        public CommonMenuItem(object itemData, string name, ICommand command, MenuItemTypeEnum menuItemType, ImageSource image, double widthImage, double heightImage)
            : this(name, command, menuItemType)
        {
            ItemData = itemData;
            Image = image;
            WidthImage = widthImage;
            HeightImage = heightImage;
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public object ItemData { get; set; }

        public ICommand PreviewCommand { get; set; }

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private ICommand _command;

        public ICommand Command
        {
            get => _command;
            set
            {
                _command = value;
                RaisePropertyChanged(() => Command);
            }
        }

        private MenuItemTypeEnum _menuItemType;

        public MenuItemTypeEnum MenuItemType
        {
            get => _menuItemType;
            set
            {
                _menuItemType = value;
                RaisePropertyChanged(() => MenuItemType);
            }
        }

        public CommonMenuItem[] Children { get; set; }

        public ImageSource Image { get; set; }

        public double WidthImage { get; set; }

        public double HeightImage { get; set; }
    }
}
