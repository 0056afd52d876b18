/*
 * The three batch screens, which the main window shows for the batch modules: LoadView for
 * BatchProcessingLoad, HdrPropertiesView for BatchProcessingHdrProperties and ProcessView for
 * BatchProcessingProcess. Their view models share one BatchSettings, which starts from the saved
 * export parameters. Showing the HDR properties reads the presets again; showing the process
 * screen starts the run. The navigation subscription is weak, so the owner keeps the module.
 */
using System.Drawing;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.Views;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;

namespace Common.BatchProcessing
{
    public class BatchProcessingModule
    {
        private readonly BatchHdrPropertiesViewModel _hdrPropertiesViewModel;
        private readonly BatchProcessViewModel _processViewModel;

        public BatchProcessingModule()
        {
            var settings = new BatchSettings(ExportParameters.GetDefaultParameters(Size.Empty).Clone());
            _hdrPropertiesViewModel = new BatchHdrPropertiesViewModel(settings);
            _processViewModel = new BatchProcessViewModel(settings);

            LoadView = new BatchLoadView { DataContext = new BatchLoadViewModel(settings) };
            HdrPropertiesView = new BatchHdrPropertiesView { DataContext = _hdrPropertiesViewModel };
            ProcessView = new BatchProcessView { DataContext = _processViewModel };

            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        public BatchLoadView LoadView { get; }

        public BatchHdrPropertiesView HdrPropertiesView { get; }

        public BatchProcessView ProcessView { get; }

        /// <summary>
        /// Through the batch relay, whose handler returns to the module the batch was opened from.
        /// </summary>
        internal static void CloseBatch()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().BatchCommands.CloseBatch.Execute();
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            switch (module)
            {
                case NavigationToViewEnum.BatchProcessingHdrProperties:
                    _hdrPropertiesViewModel.OnNavigateTo();
                    break;
                case NavigationToViewEnum.BatchProcessingProcess:
                    _processViewModel.Start();
                    break;
            }
        }
    }
}
