/*
 * Backs the Tools menu's move, brush, gradient, radial and crop items by forwarding each action
 * and enablement query to the mediator's tools commands. A module switch recomputes a module flag
 * and raises one change notification. The menu then re-queries every GetCan method, and the
 * answers come from the commands' CanExecute.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class ToolsMenuModel
    {
        protected readonly IEventAggregator _eventAggregator;
        private bool _isEnabledTools;
        /// <summary>
        /// Resolved once in Init; all ten public methods use it.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        public ToolsMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// Each NavigateOn method executes the tool command of the same name and returns; the model
        /// records nothing about which tool is active.
        /// </summary>
        public void NavigateOnMoveMode()
        {
            _mediatorContainer.ToolsCommands.Move.Execute();
        }
        
        public void NavigateOnBrushMode()
        {
            _mediatorContainer.ToolsCommands.Brush.Execute();
        }

        public void NavigateOnGradientMode()
        {
            _mediatorContainer.ToolsCommands.Gradient.Execute();
        }

        public void NavigateOnRadialMode()
        {
            _mediatorContainer.ToolsCommands.Radial.Execute();
        }

        public void NavigateOnCropMode()
        {
            _mediatorContainer.ToolsCommands.Crop.Execute();
        }

        /// <summary>
        /// Enablement is read from each command at the moment of the query, so it always reflects
        /// that command's current state.
        /// </summary>
        public bool GetCanNavigateOnMoveMode()
        {
            return _mediatorContainer.ToolsCommands.Move.CanExecute();
        }

        public bool GetCanNavigateOnBrushMode()
        {
            return _mediatorContainer.ToolsCommands.Brush.CanExecute();
        }

        public bool GetCanNavigateOnGradientMode()
        {
            return _mediatorContainer.ToolsCommands.Gradient.CanExecute();
        }

        public bool GetCanNavigateOnRadialMode()
        {
            return _mediatorContainer.ToolsCommands.Radial.CanExecute();
        }

        public bool GetCanNavigateOnCropMode()
        {
            return _mediatorContainer.ToolsCommands.Crop.CanExecute();
        }

        private void Init()
        {
            _isEnabledTools = false;

            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            // Cleared first. For example, ContentModule sets it to true, while a module outside
            // the list leaves it false.
            _isEnabledTools = false;

            switch (module)
            {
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
                    _isEnabledTools = true;
                    break;
            }
            // Raised on every module switch whether or not the flag changed; handlers re-query the
            // GetCan methods.
            EnabledToolsdChanged?.Invoke();
        }

        /// <summary>
        /// A plain public field, so assigning it replaces any earlier handler.
        /// </summary>
        public System.Action EnabledToolsdChanged;
    }
}
