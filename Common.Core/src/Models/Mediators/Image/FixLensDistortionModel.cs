/*
 * Command that applies an automatic lens-correction amount to the current layer, enabled only when
 * that layer is a raw pipeline layer.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class FixLensDistortionModel : ParametricCommandMediator<double>
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute(double value)
        {
            var imageDocument = GetCurrentDocument();
            imageDocument.LayersManager.SetAutoLensCorrection(imageDocument.LayersManager.CurrentLayer.ID, value);
        }

        public override bool CanExecute()
        {
            var layer = GetCurrentDocument()?.LayersManager.CurrentLayer;
            // A missing document or layer makes the layer-type comparison false, so IsRaw is read
            // only on a non-null layer.
            return layer?.LayerType == LayerTypeEnum.PipelineLayer && layer.IsRaw;
        }
    }
}
