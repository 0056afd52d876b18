using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Aurora.Core.Logics.Mediators;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Commands;
using Prism.Events;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's start (App and its main window) needs PresentationFramework; what runs is the
    /// command relay container it registers. The panels manager cannot load under Mono (its
    /// background relay is typed for a WPF brush), so it is not read here.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheRegisteredContainersExportRelayAsksForTheExportDialogOnlyInTheEditor()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new AuroraCommandMediatorContainer());
            var common = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            var asked = 0;
            var token = TestSetup.Events.GetEvent<OpenExportDialog>().Subscribe(() => asked++, ThreadOption.UIThread, true);
            try
            {
                NavigationManager.Instance.ResetNavigation();
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Open);
                Assert.False(common.FilesCommands.Export.CanExecute());

                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
                Assert.True(common.FilesCommands.Export.CanExecute());
                common.FilesCommands.Export.Execute();
                Assert.Equal(1, asked);
            }
            finally
            {
                TestSetup.Events.GetEvent<OpenExportDialog>().Unsubscribe(token);
            }
        }

        /// <summary>
        /// The HDR select dialog's Create command is re-checked from its loading thread; the bound
        /// button must hear it on the thread the command was made on.
        /// </summary>
        [Fact]
        public void ACommandReCheckedOnAnotherThreadIsHeardOnTheContextItWasMadeOn()
        {
            var uiContext = new QueueingContext();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(uiContext);
            var command = new DelegateCommand(() => { });
            SynchronizationContext.SetSynchronizationContext(previous);
            var heard = 0;
            command.CanExecuteChanged += (sender, e) => heard++;

            Task.Run(() => command.RaiseCanExecuteChanged()).Wait();
            Assert.Equal(0, heard);
            Assert.Single(uiContext.Posted);
            uiContext.Posted[0]();
            Assert.Equal(1, heard);
        }

        private class QueueingContext : SynchronizationContext
        {
            public List<System.Action> Posted { get; } = new List<System.Action>();

            public override void Post(SendOrPostCallback d, object state) => Posted.Add(() => d(state));
        }
    }
}
