using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The layers panel's view models, its menu entries (CommonMenuItem) and LayersModel hold WPF
    /// images, and LayerMenuCommandsModel reaches the document container, so none of them loads
    /// under Mono. What runs is the layout selection that follows the mask tools.
    /// </summary>
    public class LayersTests
    {
        [Fact]
        public void TheMaskToolsTurnLayoutSelectionOnOnceAndAnotherModuleTurnsItOff()
        {
            var selection = new LayoutSelectionModel();
            var reported = new List<bool>();
            selection.LayoutSelectionActiveChanged += reported.Add;
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);

            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMask);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Brush);
            Assert.True(selection.IsLayoutSelectionActive);

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
            Assert.Equal(new[] { true, false }, reported);
        }
    }
}
