/*
 * Carries the layer and the filter object involved when the orientation mode changes. Both
 * properties remain settable after construction.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class SetOrientationModeChangedParameters
    {
        public ILayer Layer { get; set; }
        public IFilterDTO Filter { get; set; }

        public SetOrientationModeChangedParameters(ILayer layer, IFilterDTO filter)
        {
            this.Layer = layer;
            this.Filter = filter;
        }
    }
}
