/*
 * The defringe command over the container's current document.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Mediators.Image
{
    /// <summary>
    /// Hands the base defringe model whatever document the container holds now, null included,
    /// without the check for a loaded image that the flip models make.
    /// </summary>
    public class AuroraDefringeModel : DefringeModel
    {
        protected override IImageDocument GetCurrentDocument()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument;
        }
    }
}
