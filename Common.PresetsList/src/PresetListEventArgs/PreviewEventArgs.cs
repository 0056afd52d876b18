/*
 * Carries a preset together with its preview image.
 */
using System.Windows.Media;
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    public class PreviewEventArgs : PresetEventArgs
    {
        public ImageSource Preview { get; private set; }

        public PreviewEventArgs(PresetItemModel model, ImageSource image) : base(model)
        {
            Preview = image;
        }
    }
}
