/*
 * Command that turns the current document's image a quarter turn, clockwise for Rotate Right and
 * counter-clockwise for Rotate Left, through the document's flip-rotate service; the base class
 * decides when it is enabled. A document that holds no image is left alone.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Mediators.Image
{
    public class AuroraRotateModel : BaseRotateModel
    {
        private readonly bool _isClockwise;

        public AuroraRotateModel(bool isClockwise)
        {
            _isClockwise = isClockwise;
        }

        public override void Execute()
        {
            var service = GetCurrentDocument()?.FlipRotateImageService;
            if (_isClockwise)
            {
                service?.RotateCW();
            }
            else
            {
                service?.RotateCCW();
            }
        }

        protected override IImageDocument GetCurrentDocument()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            return document?.ImageStorage.ImageInfo == null ? null : document;
        }
    }
}
