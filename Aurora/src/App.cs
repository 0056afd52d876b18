/*
 * The program and its start. On the UI thread it makes the event aggregator first, then the
 * document container and the program's command relays, and the parts that answer events on their
 * own (panels, export dialog, dodge and burn). The toolbar is made before the command line is read,
 * since it learns plug-in mode only when the mode is announced, and the main window after, since
 * the top menu reads the mode once; installed host integrations are then brought up to this
 * version. The console host starts once the relays exist, and the
 * program opens on the start screen or, in plug-in mode, on the HDR select dialog holding the
 * host's images.
 */
using System;
using System.Linq;
using System.Windows;
using Aurora.Core.Documents;
using Aurora.Core.Logics.Mediators;
using Aurora.LoadDialog.Models;
using Aurora.TopToolbar.Views;
using Common.Core.Containers.Models;
using Common.DodgeBurn.Models;
using Common.ExportDialog;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Loupedeck;
using Common.Plugin;

namespace Aurora
{
    public class App : Application
    {
        /// <summary>
        /// Their subscriptions are weak, so the program holds them.
        /// </summary>
        private PanelsVisibilityManager _panelsVisibilityManager;
        private ExportDialogOpener _exportDialogOpener;
        private DodgeBurnModule _dodgeBurnModule;

        [STAThread]
        public static void Main()
        {
            new App { ShutdownMode = ShutdownMode.OnMainWindowClose }.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var events = EventContainer.EventInstance.EventAggregator;
            _ = AuroraImageDocumentContainer.Instance;
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new AuroraCommandMediatorContainer());

            // A module asked for with WaitNavigateToModule is announced like any other.
            NavigationManager.Instance.ChangeModule += module => events.GetEvent<NavigationToModuleEvent>().Publish(module);
            _panelsVisibilityManager = new PanelsVisibilityManager();
            _exportDialogOpener = new ExportDialogOpener();
            _dodgeBurnModule = new DodgeBurnModule();

            // A preset pack given on the command line is imported by the presets panel.
            Properties["PresetsFilePathArgName"] = e.Args.FirstOrDefault(a => a.EndsWith(AppSettings.PresetGroupFileExtension, StringComparison.OrdinalIgnoreCase));

            var toolbar = new TopToolbarView();
            PluginManager.Instance.Initialize(e.Args);
            PluginManager.Instance.CheckPluginsUpdate();
            var window = new MainWindow(toolbar);

            LoupedeckService.Instance.Init();
            window.Show();
            if (PluginManager.Instance.IsPluginMode)
            {
                new LoadDialogModel().AddImage(PluginManager.Instance.ImagePaths);
            }
            else
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Open);
            }
        }
    }
}
