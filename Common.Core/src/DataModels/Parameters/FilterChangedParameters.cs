/*
 * Carries the layer and the filter object that changed on it. Both properties remain settable
 * after construction.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    public class FilterChangedParameters
    {
        public ILayer Layer { get; set; }
        public IFilterDTO Filter { get; set; }

        public FilterChangedParameters(ILayer layer, IFilterDTO filter)
        {
            this.Layer = layer;
            this.Filter = filter;
        }
    }
}
