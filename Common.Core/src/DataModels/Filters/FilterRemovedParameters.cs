/*
 * Carries the id of a layer and the id of the filter removed from it.
 */
namespace Common.Core.DataModels.Filters
{
    public class FilterRemovedParameters
    {
        public uint LayerID { get; set; }
        public uint FilterID { get; set; }

        public FilterRemovedParameters(uint layerID, uint filterID)
        {
            LayerID = layerID;
            FilterID = filterID;
        }
    }
}
