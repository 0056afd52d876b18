/*
 * Carries the layer and the filter object involved when a sun light rays filter changes. Both
 * properties remain settable.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class SunLightRaysFilterChangedParameters
    {
        public ILayer Layer { get; set; }
        public IFilterDTO Filter { get; set; }

        public SunLightRaysFilterChangedParameters(ILayer layer, IFilterDTO filter)
        {
            this.Layer = layer;
            this.Filter = filter;
        }
    }
}
