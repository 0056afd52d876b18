/*
 * One choice of the View menu's background list: the name the menu shows and the brush the image
 * view's background takes.
 */
using System.Windows.Media;

namespace Aurora.TopMenu.Models
{
    public class BackgroundColor
    {
        public BackgroundColor(string name, Color color)
        {
            Name = name;
            Color = new SolidColorBrush(color);
        }

        public string Name { get; }

        public SolidColorBrush Color { get; }
    }
}
