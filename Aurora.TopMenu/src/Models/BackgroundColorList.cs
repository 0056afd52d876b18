/*
 * The background colours the View menu offers for the image view, darkest first. Dark Gray is the
 * colour the settings start with.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Common.Localizer.Helpers;

namespace Aurora.TopMenu.Models
{
    public class BackgroundColorList : List<BackgroundColor>
    {
        public BackgroundColorList()
        {
            Add(new BackgroundColor("Black".Translate(), Color.FromRgb(0x00, 0x00, 0x00)));
            Add(new BackgroundColor("Dark Gray".Translate(), Color.FromRgb(0x1B, 0x1B, 0x1B)));
            Add(new BackgroundColor("Gray".Translate(), Color.FromRgb(0x80, 0x80, 0x80)));
            Add(new BackgroundColor("White".Translate(), Color.FromRgb(0xFF, 0xFF, 0xFF)));
        }
    }
}
