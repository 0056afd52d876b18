/*
 * Backs the Image menu's rotate and flip items by forwarding each action and each enablement query
 * to the image commands of the shared command mediator. The model keeps no enablement state of its
 * own. Whenever a module switch or a rotate-ability event arrives on the UI thread, it raises all
 * four change notifications, and listeners re-query the commands' CanExecute results. The mediator
 * is fetched in Init, which the constructor runs, so every public method depends on that lookup.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class ImageMenuModel
    {
        #region Private Fields

        protected readonly IEventAggregator _eventAggregator;
        private ICommonCommandMediatorContainer _mediatorContainer;

        #endregion Private Fields


        #region Public Methods

        public ImageMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        public void RotateCW()
        {
            // RotateCW maps to the mediator's RotateRight command and RotateCCW to RotateLeft.
            _mediatorContainer.ImageCommands.RotateRight.Execute();
        }

        public void RotateCCW()
        {
            _mediatorContainer.ImageCommands.RotateLeft.Execute();
        }

        public void FlipVertical()
        {
            _mediatorContainer.ImageCommands.FlipVertical.Execute();
        }

        public void FlipHorizontal()
        {
            _mediatorContainer.ImageCommands.FlipHorizontal.Execute();
        }

        public bool GetCanFlipVertival()
        {
            return _mediatorContainer.ImageCommands.FlipVertical.CanExecute();
        }

        public bool GetCanFlipHorizontal()
        {
            return _mediatorContainer.ImageCommands.FlipHorizontal.CanExecute();
        }

        public bool GetCanRotateCW()
        {
            return _mediatorContainer.ImageCommands.RotateRight.CanExecute();
        }

        public bool GetCanRotateCCW()
        {
            return _mediatorContainer.ImageCommands.RotateLeft.CanExecute();
        }

        #endregion Public Methods


        #region Private Methods

        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<RotateAbilityChangeEvent>().Subscribe(OnRotateAbilityChanged, ThreadOption.UIThread);

            // The mediator is resolved once and cached here; every action and query below uses
            // this reference.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            CanRotateCWChanged?.Invoke();
            CanRotateCCWChanged?.Invoke();
            CanFlipHorizontalChanged?.Invoke();
            CanFlipVerticalChanged?.Invoke();
        }

        /// <summary>
        /// The boolean payload is not read. Any rotate-ability change makes all four items
        /// re-query, so flips are refreshed together with rotations.
        /// </summary>
        private void OnRotateAbilityChanged(bool isRotateAbilityChanged)
        {
            CanRotateCWChanged?.Invoke();
            CanRotateCCWChanged?.Invoke();
            CanFlipHorizontalChanged?.Invoke();
            CanFlipVerticalChanged?.Invoke();
        }

        /// <summary>
        /// The module value is not inspected; which items are enabled is left entirely to each
        /// command's CanExecute.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            CanRotateCWChanged?.Invoke();
            CanRotateCCWChanged?.Invoke();
            CanFlipHorizontalChanged?.Invoke();
            CanFlipVerticalChanged?.Invoke();
        }

        /// <summary>
        /// Parameterless notifications; each handler calls the matching GetCan method to read the
        /// new state. Assigning a field replaces any earlier handler.
        /// </summary>
        public System.Action CanRotateCWChanged;
        public System.Action CanRotateCCWChanged;
        public System.Action CanFlipHorizontalChanged;
        public System.Action CanFlipVerticalChanged;

        #endregion Private Methods
    }
}
