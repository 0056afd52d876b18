/*
 * Carries the layer whose opacity changed and its new opacity value, with no range check.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    public class LayerOpacityChangedParameters
    {
        public ILayer Layer { get; set; }
        public double Opacity { get; set; }

        public LayerOpacityChangedParameters(ILayer layer, double opacity)
        {
            this.Layer = layer;
            this.Opacity = opacity;
        }
    }
}
