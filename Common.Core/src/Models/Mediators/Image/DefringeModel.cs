/*
 * Command that applies a defringe amount to the current layer of the current document, enabled
 * only when that layer is a pipeline layer.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class DefringeModel : ParametricCommandMediator<double>
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute(double value)
        {
            var imageDocument = GetCurrentDocument();
            // Execute depends on CanExecute having confirmed a document and a current layer;
            // without that check, a null document or layer throws here.
            imageDocument.LayersManager.SetDefringe(imageDocument.LayersManager.CurrentLayer.ID, value);
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            return document != null &&
                   document.LayersManager.CurrentLayer
                       ?.LayerType == LayerTypeEnum.PipelineLayer;
        }
    }
}
