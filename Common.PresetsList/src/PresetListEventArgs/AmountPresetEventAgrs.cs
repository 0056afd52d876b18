/*
 * Carries a preset with its new strength as a fraction, which the list turns into a percent.
 */
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    public class AmountPresetEventAgrs : PresetEventArgs
    {
        public double Amount { get; private set; }

        public AmountPresetEventAgrs(PresetItemModel model, double amount) : base(model)
        {
            Amount = amount;
        }
    }
}
