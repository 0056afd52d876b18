/*
 * Carries the layer whose filters changed and the new amount applied to them.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    public class FiltersAmountChangedParameters
    {
        public ILayer Layer { get; set; }
        public double Amount { get; set; }

        public FiltersAmountChangedParameters(ILayer layer, double amount)
        {
            this.Layer = layer;
            this.Amount = amount;
        }
    }
}
