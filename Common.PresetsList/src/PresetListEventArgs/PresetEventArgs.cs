/*
 * Base payload for preset events: the affected preset model, which handlers accept as null.
 */
using Common.Core.Interfaces.Filters;
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    public class PresetEventArgs
    {
        public PresetItemModel Model { get; private set; }

        public PresetEventArgs(PresetItemModel model)
        {
            Model = model;
        }
    }
}
