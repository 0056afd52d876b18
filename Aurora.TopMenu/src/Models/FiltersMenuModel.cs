/*
 * Backs the Filters menu's create-preset, collapse-all, expand-all and reset-all items. Each
 * action publishes a parameterless event on the shared aggregator, so the model never calls the
 * panel that handles it. A single flag, recomputed on each module switch, gates all four items.
 * Four separate change notifications are raised afterward so that each menu item can re-query its
 * state.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.FiltersCommandEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class FiltersMenuModel
    {
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// False from construction until a navigation reaches one of the listed editing modules.
        /// Every GetCan method in the class returns this same value.
        /// </summary>
        private bool _isCanExecuteFiltersCommand;

        public FiltersMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }


        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
        }

        public void CreatePreset()
        {
            // The action does not check the flag itself; gating is left to the menu, which queries
            // GetCan first.
            _eventAggregator.GetEvent<CreateNewPreset>().Publish();
        }

        public void CollapseAll()
        {
            // The event type is fully qualified because it shares its name with this method.
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.CollapseAll>().Publish();
        }

        public void ResetAll()
        {
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.ResetAll>().Publish();
        }


        public bool GetCanExecuteFiltersCommand()
        {
            return _isCanExecuteFiltersCommand;
        }

        public void ExpandAll()
        {
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.ExpandAll>().Publish();
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            // Cleared first. For example, EnhanceModule sets it back to true, while any module
            // outside the list disables all four items.
            _isCanExecuteFiltersCommand = false;

            switch (mode)
            {
                case NavigationToViewEnum.Editor:
                case NavigationToViewEnum.View3dModule:
                case NavigationToViewEnum.ContentModule:
                case NavigationToViewEnum.ColorModule:
                case NavigationToViewEnum.EnhanceModule:
                case NavigationToViewEnum.LightModule:
                case NavigationToViewEnum.DetailModule:
                case NavigationToViewEnum.ColorAndToneModule:
                case NavigationToViewEnum.VintageCameraModule:
                case NavigationToViewEnum.VignetteAndBorderModule:
                case NavigationToViewEnum.RetouchModule:
                case NavigationToViewEnum.MappingsModule:
                    _isCanExecuteFiltersCommand = true;
                    break;
            }

            // All four notifications are raised even when the flag did not change; each handler
            // re-reads its own GetCan method.
            CanExecuteCreatePresetCommand?.Invoke();
            CanExecuteCollapseAllCommand?.Invoke();
            CanExecuteResetAllCommand?.Invoke();
            CanExecuteExpandAllCommand?.Invoke();
        }


        public System.Action CanExecuteResetAllCommand;


        public System.Action CanExecuteCollapseAllCommand;


        public System.Action CanExecuteExpandAllCommand;


        public System.Action CanExecuteCreatePresetCommand;

        /// <summary>
        /// All four queries return the same flag, so the items are always enabled or disabled
        /// together.
        /// </summary>
        public bool GetCanCreatePreset()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanCollapseAll()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanExpandeAll()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanResetAll()
        {
            return _isCanExecuteFiltersCommand;
        }
        
    }
}
