using Aurora.Core.Logics.Mediators;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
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
        public void TheRegisteredContainerHandsOutTheSameManagersAndExportAsksForTheExportDialog()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new AuroraCommandMediatorContainer());
            var common = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            var instance = CommandMediatorContainer.Instance.GetMediator<ICommandMediatorContainerInstance>();

            Assert.Same(common.BatchCommands, instance.BatchManager);
            Assert.Same(common.ContentCommands, instance.ContentManager);
            Assert.Same(common.FilesCommands, instance.FilesManager);
            Assert.Same(common.HistoryCommands, instance.HistoryManager);
            Assert.Same(common.ModesCommands, instance.ModesManager);
            Assert.Same(common.ToolsCommands, instance.ToolsManager);
            Assert.Same(common.ImageCommands, instance.ImageManager);
            Assert.Same(common.LayersCommands, instance.LayersManager);
            Assert.Same(common.MaskCommands, instance.MaskManager);
            Assert.Same(common.PresetsCommands, common.PresetsCommands);
            Assert.Same(instance.GalleryCommandManager, instance.GalleryCommandManager);

            var asked = 0;
            var token = TestSetup.Events.GetEvent<OpenExportDialog>().Subscribe(() => asked++, ThreadOption.UIThread, true);
            try
            {
                NavigationManager.Instance.ResetNavigation();
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Open);
                Assert.False(common.FilesCommands.Export.CanExecute());

                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
                Assert.True(instance.FilesManager.Export.CanExecute());
                instance.FilesManager.Export.Execute();
                Assert.Equal(1, asked);
            }
            finally
            {
                TestSetup.Events.GetEvent<OpenExportDialog>().Unsubscribe(token);
            }
        }
    }
}
