/*
 * Carries the layer whose blend mode changed and its new blend mode value from the wrapper
 * enumeration.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.DataModels.Parameters
{
    public class LayerBlendModeChangedParameters
    {
        public ILayer Layer { get; set; }
        public BlendModeEnum BlendMode { get; set; }

        public LayerBlendModeChangedParameters(ILayer layer, BlendModeEnum blendMode)
        {
            this.Layer = layer;
            this.BlendMode = blendMode;
        }
    }
}
