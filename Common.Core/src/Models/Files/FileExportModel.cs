/*
 * Gates an export command by the current view: the command can run only in the views accepted by
 * CanExecute.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Files
{
    public abstract class FileExportModel : CommandMediator
    {
        /// <summary>
        /// Relies on enum order. Every value from PhotoTransform through Photos inclusive, plus
        /// WonderColor, enables the command; any other module disables it.
        /// </summary>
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
    }
}
