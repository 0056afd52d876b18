/*
 * Carries a newly added layer and the id of the layer it was placed after.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    public class LayerAddedParameters
    {
        public ILayer Layer { get; set; }
        public uint AfterLayerID { get; set; }

        public LayerAddedParameters(ILayer layer, uint afterLayerID)
        {
            this.Layer = layer;
            this.AfterLayerID = afterLayerID;
        }
    }
}
