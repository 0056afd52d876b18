using System.Collections.Generic;
using Aurora.Core.Logics.Mediators;
using Common.Core.Controllers;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.UserControls.Controls.History.Models;
using Common.UserControls.Controls.History.ViewModels;
using Xunit;

namespace Tests
{
    public class HistoryListTests
    {
        [Fact]
        public void TheHistoryListFollowsTheDocumentsStepsAndHoldsUndoBackInTheRetouchTools()
        {
            _ = TestSetup.Events;
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new AuroraCommandMediatorContainer());
            var model = new HistoryStepsModel();
            IEnumerable<IHistoryStepInfo> shown = null;
            string current = null;
            model.HistoryStepsListChanged = steps => shown = steps;
            model.HistoryCurrentStepChanged = step => current = step;

            var steps = new List<IHistoryStepInfo> { new HistoryStepInfo("first", "Original Image", null, new List<string>()) };
            var controller = new UIController();
            controller.HistoryStepsChanged(steps);
            controller.HistoryCurrentStepChanged("first");
            Assert.Same(steps, shown);
            Assert.Equal("first", current);

            NavigationManager.Instance.ResetNavigation();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Retouch);
            Assert.False(model.CanExecuteUndoRedoHistory());
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
            Assert.True(model.CanExecuteUndoRedoHistory());
        }

        [Fact]
        public void AStepMadeCurrentBeforeAnyListArrivesLeavesNothingSelected()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new AuroraCommandMediatorContainer());
            var viewModel = new HistoryStepsViewModel();

            new UIController().HistoryCurrentStepChanged("first");

            Assert.Null(viewModel.SelectedHistoryStep);
            Assert.False(viewModel.ResetHistoryCommandCanExecute());
        }

        [Fact]
        public void SaveIsOfferedOnceAnEditFollowsTheOriginalAndNoLongerWhenItIsUndone()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new AuroraCommandMediatorContainer());
            NavigationManager.Instance.ResetNavigation();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
            _ = new HistoryStepsViewModel();
            var save = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Save;
            var original = new HistoryStepInfo("original", "Original Image", null, new List<string>());
            var edit = new HistoryStepInfo("edit", "Exposure", null, new List<string>());
            var controller = new UIController();

            controller.HistoryStepsChanged(new List<IHistoryStepInfo> { original });
            controller.HistoryCurrentStepChanged("original");
            Assert.False(save.CanExecute());
            controller.HistoryStepsChanged(new List<IHistoryStepInfo> { edit, original });
            controller.HistoryCurrentStepChanged("edit");
            Assert.True(save.CanExecute());
            controller.HistoryCurrentStepChanged("original");
            Assert.False(save.CanExecute());
        }
    }
}
