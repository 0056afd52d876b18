/*
 * Carries a layer id and the bitmap of its changed mask. The bitmap is stored as given.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels.Parameters
{
    public class MaskChangedParameters
    {
        public uint IdLayer { get; set; }
        public BitmapSource Image { get; set; }

        public MaskChangedParameters(uint idLayer, BitmapSource image)
        {
            IdLayer = idLayer;
            Image = image;
        }
    }
}
