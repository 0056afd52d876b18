/*
 * The bracket-selection dialog as a module of the program. It makes the dialog's view, which the
 * main window shows for the HDRSelectDialog module, and takes the view's model into the dialog
 * (loading the brackets of the current document) each time the program navigates to
 * HDRSelectDialog, and out of it when the program navigates elsewhere. Its subscription is weak,
 * so the module must be kept alive by whoever makes it.
 */
using Aurora.Core.Documents;
using Aurora.HDRSelectDialog.Views;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.HDRSelectDialog
{
    public class HDRSelectModule
    {
        /// <summary>
        /// True between the view model's OnNavigateTo and OnNavigateFrom.
        /// </summary>
        private bool _isActive;

        public HDRSelectModule()
        {
            View = new HDRSelectView();
            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        public HDRSelectView View { get; }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            var viewModel = (INavigateAware)View.DataContext;

            if (module == NavigationToViewEnum.HDRSelectDialog)
            {
                _isActive = true;
                viewModel.OnNavigateTo(AuroraImageDocumentContainer.Instance.CurrentImageDocument);
            }
            else if (_isActive)
            {
                _isActive = false;
                viewModel.OnNavigateFrom();
            }
        }
    }
}
