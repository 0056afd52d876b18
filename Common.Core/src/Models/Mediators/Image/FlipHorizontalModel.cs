/*
 * Command that flips the current image horizontally through the document's flip-rotate service,
 * enabled only when a document exists and that service allows flipping.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class FlipHorizontalModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute()
        {
            // Execute does no null check and depends on CanExecute having passed.
            GetCurrentDocument().FlipRotateImageService.FlipHorizontal();
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            return document != null && document.FlipRotateImageService.GetCanFlip();
        }
    }
}
