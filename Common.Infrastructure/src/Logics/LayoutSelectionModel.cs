/*
 * Tells whether the user is picking the layout (a layer or one of its filters) that a mask tool
 * paints on: that is so while the brush, gradient or radial mask module is shown. The state
 * follows NavigationToModuleEvent and is reported through LayoutSelectionActiveChanged each time
 * it changes. The filters panel and the layers panel each keep one.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Prism.Events;

namespace Common.Infrastructure.Logics
{
    public class LayoutSelectionModel
    {
        public event Action<bool> LayoutSelectionActiveChanged;

        public bool IsLayoutSelectionActive { get; private set; }

        public LayoutSelectionModel()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            bool isActive = module == NavigationToViewEnum.Brush
                            || module == NavigationToViewEnum.GradientMask
                            || module == NavigationToViewEnum.RadialMask;
            if (isActive == IsLayoutSelectionActive)
            {
                return;
            }

            IsLayoutSelectionActive = isActive;
            LayoutSelectionActiveChanged?.Invoke(isActive);
        }
    }
}
