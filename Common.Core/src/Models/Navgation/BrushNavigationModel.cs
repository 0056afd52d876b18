/*
 * Command that switches to brush mode, enabled only when the base class allows leaving the current
 * mode for brush mode.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class BrushNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Brush);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Brush);
        }
    }
}
