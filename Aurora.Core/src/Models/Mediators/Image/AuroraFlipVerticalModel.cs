/*
 * The vertical flip command over the container's current document, which it leaves alone while
 * the document holds no image.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Mediators.Image
{
    public class AuroraFlipVerticalModel : FlipVerticalModel
    {
        protected override IImageDocument GetCurrentDocument()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            return document?.ImageStorage.ImageInfo == null ? null : document;
        }
    }
}
