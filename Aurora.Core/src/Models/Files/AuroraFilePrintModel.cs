/*
 * The print command over the container's current document.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Files;

namespace Aurora.Core.Models.Files
{
    public class AuroraFilePrintModel : FilePrintModel
    {
        protected override IImageDocument GetImageDocument()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument;
        }
    }
}
