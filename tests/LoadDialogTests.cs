using Aurora.LoadDialog.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The load dialog's save rule first asks ApplicationHelper for the save permission, and the
    /// rest of the model reaches the document container, so under Mono only the open rule runs.
    /// </summary>
    public class LoadDialogTests
    {
        [Fact]
        public void OpeningWorksOnTheOpenScreenAndInTheEditorButNotWhileAnImageIsBeingMergedOrLoaded()
        {
            var model = new LoadDialogModel();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Open);
            Assert.True(model.CanLoadFile());
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.HDRSelectDialog);
            Assert.False(model.CanLoadFile());
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Empty);
            Assert.False(model.CanLoadFile());
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
            Assert.True(model.CanLoadFile());
        }
    }
}
