using Aurora.TopMenu.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menu models whose module gates run under Mono. The top menu's view model and the main
    /// window's model hold WPF types and do not load here; the file menu's model reads the edition
    /// (ApplicationHelper) as it is made, and the layers menu's gate reads it in the editing modules.
    /// </summary>
    public class TopMenuGateTests
    {
        private static void NavigateTo(NavigationToViewEnum module)
        {
            TestSetup.Events.GetEvent<NavigationToModuleEvent>().Publish(module);
        }

        [Fact]
        public void TheFiltersItemsWorkInTheEditorThatOpeningAPhotoLeadsToAndNowhereElse()
        {
            var filters = new FiltersMenuModel();
            var refreshed = 0;
            filters.CanExecuteCreatePresetCommand = () => refreshed++;

            NavigateTo(NavigationToViewEnum.Editor);
            Assert.True(filters.GetCanCreatePreset());
            Assert.True(filters.GetCanResetAll());

            NavigateTo(NavigationToViewEnum.Open);
            Assert.False(filters.GetCanExpandeAll());
            NavigateTo(NavigationToViewEnum.Crop);
            Assert.False(filters.GetCanCollapseAll());
            Assert.Equal(3, refreshed);
        }

        [Fact]
        public void UndoAndRedoAreHeldBackInAToolModeWithoutAskingTheHistory()
        {
            var edit = new EditMenuModel();
            var undoRefreshed = 0;
            var redoRefreshed = 0;
            edit.CanUndoInHistoryChanged = () => undoRefreshed++;
            edit.CanRedoInHistoryChanged = () => redoRefreshed++;

            NavigateTo(NavigationToViewEnum.Editor);
            NavigateTo(NavigationToViewEnum.Brush);

            Assert.False(edit.GetCanUndoInHistory());
            Assert.False(edit.GetCanRedoInHistory());
            Assert.Equal(2, undoRefreshed);
            Assert.Equal(2, redoRefreshed);
        }
    }
}
