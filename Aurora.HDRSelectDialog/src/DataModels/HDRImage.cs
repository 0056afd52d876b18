/*
 * Describes one bracketed shot: its file path, EV label, thumbnail once loaded and a loaded flag.
 */
using System.Windows.Media.Imaging;

namespace Aurora.HDRSelectDialog.DataModels
{
    public class HDRImage
    {
        public BitmapSource Image { get; set; }

        public string Path { get; set; }

        public string EV { get; set; }

        public bool IsLoaded { get; set; }
    }
}
