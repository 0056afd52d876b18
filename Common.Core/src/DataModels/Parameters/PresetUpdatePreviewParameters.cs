/*
 * Carries a preset's uuid and its newly rendered preview bitmap. Both are fixed once the object is
 * constructed.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels.Parameters
{
    public class PresetUpdatePreviewParameters
    {
        public string Uuid { get; private set; }
        public BitmapSource Preview { get; private set; }

        public PresetUpdatePreviewParameters(string presetUuid, BitmapSource preivew)
        {
            Uuid = presetUuid;
            Preview = preivew;
        }
    }
}
