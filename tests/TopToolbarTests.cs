/*
 * These tests drive the toolbar's enabled-state model and its mediator by navigating between
 * modules and publishing events on the shared aggregator. TopToolbarEnabledModel answers its
 * Get...CanExecute queries from the current module and calls its refresh callbacks, which the
 * tests count. TopToolbarMediatorModel is connected to a TopToolbarModel and an enabled model. The
 * history relays it serves are read back from the relay container that the constructor registers.
 * Quick-compare changes are reported through the mediator's and the model's callbacks.
 */
using System;
using System.Collections.Generic;
using Aurora.Core.Logics.Mediators;
using Aurora.TopToolbar.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The view model and the view need PresentationCore, and the actions on a document need a
    /// document, which does not load under Mono; what runs is the enabled-state rules by module,
    /// the history relays the toolbar answers, and the quick-compare reports.
    /// </summary>
    public class TopToolbarTests
    {
        /// <summary>
        /// A fresh relay container per test instance, so the Undo, Redo and HistoryStep relays are
        /// read only after this test's mediator has been connected.
        /// </summary>
        private readonly AuroraCommandMediatorContainer _relays = new AuroraCommandMediatorContainer();

        public TopToolbarTests()
        {
            // Reading Events makes sure the aggregator exists before the container is registered.
            _ = TestSetup.Events;
            CommandMediatorContainer.Instance.RegisterMediatorContainer(_relays);
        }

        /// <summary>
        /// A reset first lets the module through even when it is the current one.
        /// </summary>
        private static void NavigateTo(NavigationToViewEnum module)
        {
            NavigationManager.Instance.ResetNavigation();
            NavigationManager.Instance.NavigateToModule(module);
        }

        [Fact]
        public void AfterAnImageIsOpenedTheEditorEnablesTheToolbarAndEachModuleKeepsItsRules()
        {
            var enabled = new TopToolbarEnabledModel();
            var zoomAsked = 0;
            var presetsShown = new List<bool>();
            // Each callback counts refreshes so the tests can check how many times the model asked
            // the view to re-query.
            enabled.ZoomCanExecuteAction = () => zoomAsked++;
            enabled.PresetsVisibilityChangedAction = presetsShown.Add;

            NavigateTo(NavigationToViewEnum.Open);
            Assert.True(enabled.GetIsOpenCanExecute());
            Assert.False(enabled.GetIsZoomCanExecute());
            Assert.False(enabled.GetIsImageCompareCanExecute());
            Assert.False(enabled.GetIsSharePopupCanExecute());
            Assert.False(enabled.GetIsUndoCanExecute());
            Assert.False(enabled.GetIsCropCanExecute(false));

            NavigateTo(NavigationToViewEnum.Empty);
            Assert.False(enabled.GetIsOpenCanExecute());

            NavigateTo(NavigationToViewEnum.Editor);
            Assert.True(enabled.GetIsOpenCanExecute());
            Assert.True(enabled.GetIsZoomInCanExecute());
            Assert.True(enabled.GetIsImageCompareCanExecute());
            Assert.True(enabled.GetIsImageQuickCompareCanExecute());
            Assert.True(enabled.GetIsSharePopupCanExecute());
            Assert.True(enabled.GetIsUndoCanExecute());
            Assert.True(enabled.GetIsCropCanExecute(false));
            Assert.False(enabled.GetCropIsChecked());
            Assert.False(enabled.GetIsApplyCommandCanExecute());
            // One presets-visibility report arrives per navigation: false for Open, false for
            // Empty and true for Editor.
            Assert.Equal(new[] { false, false, true }, presetsShown);
            // Zoom is refreshed once per module entered, three in all.
            Assert.Equal(3, zoomAsked);

            // The toggle leaves crop mode from crop mode; sharing waits until the tool is done.
            NavigateTo(NavigationToViewEnum.Crop);
            Assert.True(enabled.GetCropIsChecked());
            Assert.True(enabled.GetIsCropCanExecute(true));
            Assert.False(enabled.GetIsSharePopupCanExecute());
            Assert.True(enabled.GetIsZoomCanExecute());

            NavigateTo(NavigationToViewEnum.Scale);
            // Scale disables undo while zoom stays available.
            Assert.False(enabled.GetIsUndoCanExecute());
            Assert.True(enabled.GetIsZoomCanExecute());
        }

        [Fact]
        public void WhatAToolSwitchesOffLastsUntilTheNextModule()
        {
            var enabled = new TopToolbarEnabledModel();
            var compareAsked = 0;
            enabled.ImageCompareCanExecuteAction = () => compareAsked++;

            NavigateTo(NavigationToViewEnum.DodgeBurn);
            // The tool's own switch-off arrives after the module is entered.
            TestSetup.Events.GetEvent<CompareEnabled>().Publish(false);
            Assert.False(enabled.GetIsImageCompareCanExecute());
            Assert.True(enabled.GetIsZoomCanExecute());
            // Compare is refreshed twice, once on navigation and once on the published event.
            Assert.Equal(2, compareAsked);

            NavigateTo(NavigationToViewEnum.Editor);
            // Entering the next module sets compare back to that module's rule.
            Assert.True(enabled.GetIsImageCompareCanExecute());
        }

        [Fact]
        public void HistoryRelaysFollowTheToolbarRulesAndOnlyOutsideQuickCompareIsReported()
        {
            var model = new TopToolbarModel();
            var enabled = new TopToolbarEnabledModel();
            var reported = new List<bool>();
            var endings = new List<bool>();
            // The history answers are stubbed here: undo false and redo true, and the relays must
            // return exactly these in the editor.
            var mediator = new TopToolbarMediatorModel { UndoCanExecute = () => false, RedoCanExecute = () => true };
            mediator.QuickCompareCommandFired = reported.Add;
            model.QuickCompareIsChanging = endings.Add;
            // ExecuteModel and CanExecuteModel are chained to connect the mediator to both the
            // toolbar model and the enabled model before any navigation.
            mediator.ExecuteModel(model).CanExecuteModel(enabled);

            NavigateTo(NavigationToViewEnum.Editor);
            Assert.False(_relays.HistoryCommands.Undo.CanExecute());
            Assert.True(_relays.HistoryCommands.Redo.CanExecute());
            Assert.True(_relays.HistoryCommands.HistoryStep.CanExecute());
            NavigateTo(NavigationToViewEnum.Retouch);
            // HistoryStep is enabled in the Editor but not in Retouch.
            Assert.False(_relays.HistoryCommands.HistoryStep.CanExecute());

            var quickCompare = TestSetup.Events.GetEvent<ImageQuickCompareVisibilityChangedEvent>();
            quickCompare.Publish(true);
            // A repeated visibility of the same value is reported only once.
            quickCompare.Publish(true);
            Assert.Equal(new[] { true }, reported);

            // The toolbar's own request comes back as the same event and is not reported again.
            model.ImageQuickCompareExecute(false);
            Assert.Equal(new[] { true }, reported);

            // A tool that does not allow quick compare ends it.
            model.ImageQuickCompareExecute(true);
            TestSetup.Events.GetEvent<QuickCompareEnabled>().Publish(false);
            // Only the model's change callback records the ending, with false.
            Assert.Equal(new[] { false }, endings);

            // Keeps the mediator reachable up to here, so its handlers cannot be collected before
            // the last event is published.
            GC.KeepAlive(mediator);
        }
    }
}
