/*
 * Carries an updated effect together with the layer id and filter id that identify where the
 * effect sits.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    public class EffectUpdatedParameters
    {
        public uint LayerID { get; set; }
        public uint FilterID { get; set; }
        public IEffectDTO Effect { get; set; }

        public EffectUpdatedParameters(uint layerID, uint filterID, IEffectDTO effect)
        {
            LayerID = layerID;
            FilterID = filterID;
            Effect = effect;
        }
    }
}
