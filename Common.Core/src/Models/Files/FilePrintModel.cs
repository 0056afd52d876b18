/*
 * Prints the current image of the document that a subclass supplies through GetImageDocument.
 * Printing is enabled in the same views as export: PhotoTransform through Photos by enum order,
 * plus WonderColor.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;
using System.Windows;
using Common.Infrastructure.Common;

namespace Common.Core.Models.Files
{
    public abstract class FilePrintModel : CommandMediator
    {
        public override void Execute()
        {
            // When there is no document, the command does nothing.
            var document = GetImageDocument();
            if (document == null)
            {
                return;
            }
            var layer = document.ImageStorage.ImageCurrent;
            PrintHelper.Print(layer.Image);
        }
        public override bool CanExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();
            var result = false;
            if ((currentModule >= NavigationToViewEnum.PhotoTransform && currentModule <= NavigationToViewEnum.Photos)
                || (currentModule == NavigationToViewEnum.WonderColor))
            {
                result = true;
            }
            return result;
        }

        protected abstract IImageDocument GetImageDocument();
    }
}
