/*
 * Carries the id of a layer and its new name. Both are fixed once the object is constructed.
 */
namespace Common.Core.DataModels.Parameters
{
    public class LayerNameChangedParameters
    {
        public uint LayerId { get; private set; }
        public string Name { get; private set; }

        public LayerNameChangedParameters(uint layerId, string name)
        {
            LayerId = layerId;
            Name = name;
        }
    }
}
