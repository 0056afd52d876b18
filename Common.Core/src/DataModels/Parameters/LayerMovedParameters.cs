/*
 * Carries the id of the layer that was moved and the id of the layer it was moved over.
 */
namespace Common.Core.DataModels.Parameters
{
    public class LayerMovedParameters
    {
        public uint MovedLayerID { get; set; }
        public uint MovedOverLayerID { get; set; }

        public LayerMovedParameters(uint movedLayerID, uint movedOverLayerID)
        {
            MovedLayerID = movedLayerID;
            MovedOverLayerID = movedOverLayerID;
        }
    }
}
