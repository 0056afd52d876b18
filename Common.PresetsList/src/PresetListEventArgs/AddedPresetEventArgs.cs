/*
 * Carries a preset together with the list position at which it was added.
 */
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    public class AddedPresetEventArgs : PresetEventArgs
    {
        public int Position { get; private set; }

        public AddedPresetEventArgs(PresetItemModel model, int position) : base(model)
        {
            Position = position;
        }
    }
}
