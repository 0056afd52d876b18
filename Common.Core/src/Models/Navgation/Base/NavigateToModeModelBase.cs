/*
 * Base for mode-switch commands: Navigate passes the target to the shared NavigationManager, and
 * CanNavigateToModule decides whether the switch is offered from the current module.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Navgation.Base
{
    public class NavigateToModeModelBase : CommandMediator
    {
        public virtual void Navigate(NavigationToViewEnum target)
        {
            NavigationManager.Instance.NavigateToModule(target);
        }

        public virtual bool CanNavigateToModule(NavigationToViewEnum target)
        {
            var current = NavigationManager.Instance.GetCurrentModule();
            
            // Switching to the mode that is already current is never offered.
            if(current == target) return false;

            bool isCanNavigateToModule = false;
            // Switching is allowed only from the listed tool and edit modes; from any other
            // current module, every mode command reports false. E.g. going from Brush to Gradient
            // gives true.
            if (current == NavigationToViewEnum.Editor ||
                current == NavigationToViewEnum.LinearGradientEditMode || 
                current == NavigationToViewEnum.RadialGradientEditMode ||
                current == NavigationToViewEnum.Gradient ||
                current == NavigationToViewEnum.Radial ||
                current == NavigationToViewEnum.Crop_Resizte ||
                current == NavigationToViewEnum.OpenCurve ||
                current == NavigationToViewEnum.OpenLut ||
                current == NavigationToViewEnum.OpenMask ||
                current == NavigationToViewEnum.TransformObject ||
                current == NavigationToViewEnum.OpenTexture ||
                current == NavigationToViewEnum.Brush ||
                current == NavigationToViewEnum.BrushPermission)
            {
                isCanNavigateToModule = true;
            }


            return isCanNavigateToModule;
        }
    }
}
