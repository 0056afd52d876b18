/*
 * Command that switches to radial mode, enabled only when the base class allows leaving the
 * current mode for radial mode.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class RadialNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Radial);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Radial);
        }
    }
}
