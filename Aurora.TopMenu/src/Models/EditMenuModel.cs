/*
 * Drives the Edit menu's Undo and Redo items. The commands go to the history service of the image
 * document that the document container currently holds. An item is enabled only when a module gate
 * allows it and that service also says it can undo or redo. Two event-aggregator subscriptions,
 * both delivered on the UI thread, keep the menu in step: a module switch recomputes the gate,
 * while a history step change only re-raises the notifications. A handler on the two Action fields
 * learns the new state by calling the matching GetCan method again.
 */
using System;
using Aurora.Core.Documents;
using Common.Core.Events.HistoryEvents;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class EditMenuModel
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Module gates for Undo and Redo. Both are false from construction until a navigation
        /// reaches one of the editing modules listed in OnNavigationToModuleChanged.
        /// </summary>
        private bool _canUndoInHistory;
        private bool _canRedoInHistory;


        #region Public methods

        public EditMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        public void UndoInHistory()
        {
            // With no open document the call returns quietly, so Undo from the menu does nothing.
            var imageDoc = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            if (imageDoc == null)
                return;

            imageDoc.HistoryService.Undo();
        }

        public void RedoInHistory()
        {
            var imageDoc = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            if (imageDoc == null)
                return;

            imageDoc.HistoryService.Redo();
        }

        /// <summary>
        /// Carries no value, so a handler reads the new state through GetCanUndoInHistory. Because
        /// this is a plain public field, assigning it replaces any earlier handler.
        /// </summary>
        public System.Action CanUndoInHistoryChanged;

        public bool GetCanUndoInHistory()
        {
            // The gate is checked first, so outside the editing modules the history is never
            // consulted. Inside them the result is whatever the current document's history service
            // reports, or false when no document is open.
            if (!_canUndoInHistory)
                return false;

            return AuroraImageDocumentContainer.Instance.CurrentImageDocument?.HistoryService.GetCanUndo() == true;
        }

        public System.Action CanRedoInHistoryChanged;

        public bool GetCanRedoInHistory()
        {
            if (!_canRedoInHistory)
                return false;

            return AuroraImageDocumentContainer.Instance.CurrentImageDocument?.HistoryService.GetCanRedo() == true;
        }

        #endregion Public methods


        #region Private methods

        private void Init()
        {
            _canUndoInHistory = false;
            _canRedoInHistory = false;

            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            // Both flags are cleared before the switch. For example, RetouchModule sets both back
            // to true, while any module not listed leaves both false.
            _canUndoInHistory = false;
            _canRedoInHistory = false;

            switch (mode)
            {
                    case NavigationToViewEnum.Editor:
                    case NavigationToViewEnum.View3dModule:
                    case NavigationToViewEnum.ContentModule:
                    case NavigationToViewEnum.ColorModule:
                    case NavigationToViewEnum.EnhanceModule:
                    case NavigationToViewEnum.LightModule:
                    case NavigationToViewEnum.DetailModule:
                    case NavigationToViewEnum.ColorAndToneModule:
                    case NavigationToViewEnum.VintageCameraModule:
                    case NavigationToViewEnum.VignetteAndBorderModule:
                    case NavigationToViewEnum.RetouchModule:
                    case NavigationToViewEnum.MappingsModule:
                        _canUndoInHistory = true;
                        _canRedoInHistory = true;
                        break;
            }

            // Listeners are notified on every navigation, even when the flags did not change.
            CanUndoInHistoryChanged?.Invoke();
            CanRedoInHistoryChanged?.Invoke();
        }

        /// <summary>
        /// The file argument is not used. A step change only means the history service may now
        /// answer differently, so both notifications are raised and the gates stay as they are.
        /// </summary>
        private void OnHistoryCurrentStepChanged(string historyCurrentFile)
        {
            CanUndoInHistoryChanged?.Invoke();
            CanRedoInHistoryChanged?.Invoke();
        }

        #endregion Private methods
    }
}
