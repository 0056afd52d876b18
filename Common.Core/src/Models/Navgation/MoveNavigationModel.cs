/*
 * Command that switches to the transform-object mode, enabled only when the base class allows
 * leaving the current mode for that mode.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class MoveNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.TransformObject);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.TransformObject);
        }
    }
}
