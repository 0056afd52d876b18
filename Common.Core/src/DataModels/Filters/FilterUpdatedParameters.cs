/*
 * Carries a layer id and the filter that was updated on that layer. Both properties remain
 * settable.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class FilterUpdatedParameters
    {
        public uint LayerID { get; set; }
        public IFilterDTO Filter { get; set; }

        public FilterUpdatedParameters(uint layerID, IFilterDTO filter)
        {
            LayerID = layerID;
            Filter = filter;
        }
    }
}
