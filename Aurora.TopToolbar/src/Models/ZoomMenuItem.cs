/*
 * One choice of the toolbar's zoom list: the text it shows and the scale it zooms to, where 1 is
 * 100%.
 */
namespace Aurora.TopToolbar.Models
{
    public class ZoomMenuItem
    {
        public ZoomMenuItem(string name, double value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public double Value { get; set; }
    }
}
