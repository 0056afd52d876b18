/*
 * Carries a layer id and the filter that was added to that layer. Both properties remain settable.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class FilterAddedParameters
    {
        public uint LayerID { get; set; }
        public IFilterDTO Filter { get; set; }

        public FilterAddedParameters(uint layerID, IFilterDTO filter)
        {
            LayerID = layerID;
            Filter = filter;
        }
    }
}
