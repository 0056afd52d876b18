/*
 * Joins the toolbar to the shared command relays. The history relays (undo, redo and the step a
 * list picks), which the menu, the keys, the console and the history list run, are carried out by
 * the toolbar's action model under the toolbar's own undo and redo rules. Open runs the shared
 * Open relay. Quick compare turned on or off from outside the toolbar, through the image view's
 * relay, is reported back so the toolbar shows it.
 */
using System;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Aurora.TopToolbar.Models
{
    public class TopToolbarMediatorModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        private TopToolbarModel _executeModel;

        #endregion

        #region Delegates

        public Func<bool> UndoCanExecute { get; set; }
        public Func<bool> RedoCanExecute { get; set; }
        public Action<bool> QuickCompareCommandFired { get; set; }

        /// <summary>
        /// A compare toggle asked for through the relays. The image view carries out the Compare
        /// relay and reports the state shown, which the action model passes on, so nothing is
        /// raised here.
        /// </summary>
        public Action CompareCommandFired { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The subscription is weak, so the owner keeps the model alive.
        /// </summary>
        public TopToolbarMediatorModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Subscribe(OnQuickCompareVisibilityChanged, ThreadOption.UIThread);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The history relays run the model's undo, redo and step change from now on.
        /// </summary>
        public TopToolbarMediatorModel ExecuteModel(TopToolbarModel model)
        {
            _executeModel = model;

            HistoryCommandManager history = Mediator.HistoryCommands;
            history.Undo.ActionExecute = model.UndoInHistory;
            history.Redo.ActionExecute = model.RedoInHistory;
            history.HistoryStep.ActionExecute = model.HistoryStepChange;

            return this;
        }

        /// <summary>
        /// Undo and redo answer with the rules set on this object, which the toolbar's own buttons
        /// use too; a step may be picked wherever the history may move.
        /// </summary>
        public TopToolbarMediatorModel CanExecuteModel(TopToolbarEnabledModel model)
        {
            HistoryCommandManager history = Mediator.HistoryCommands;
            history.Undo.FunctionCanExecute = () => UndoCanExecute?.Invoke() ?? false;
            history.Redo.FunctionCanExecute = () => RedoCanExecute?.Invoke() ?? false;
            history.HistoryStep.FunctionCanExecute = model.GetIsHistoryCanExecute;

            return this;
        }

        public void OpenImageExecute()
        {
            Mediator.FilesCommands.Open.Execute();
        }

        #endregion

        #region Private methods

        private static ICommonCommandMediatorContainer Mediator => CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

        /// <summary>
        /// The toolbar's own requests come back here too; the action model tells them apart.
        /// </summary>
        private void OnQuickCompareVisibilityChanged(bool isVisible)
        {
            if (_executeModel != null && _executeModel.AcceptQuickCompareState(isVisible))
            {
                QuickCompareCommandFired?.Invoke(isVisible);
            }
        }

        #endregion
    }
}
