/*
 * Command that switches to gradient mode, enabled only when the base class allows leaving the
 * current mode for gradient mode.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class GradientNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Gradient);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Gradient);
        }
    }
}
