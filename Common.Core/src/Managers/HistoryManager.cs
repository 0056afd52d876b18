/*
 * Forwards history changes to the UI and applies a step the user picks. Jumping to a step loads
 * that step's cache file into the document through a model; the UI is told about the new current
 * step afterwards. SetManagers must be called first, or the jump itself is skipped while the UI
 * notifications still go out.
 */
using Common.Core.Controllers;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Models.History;
using System.Collections.Generic;

namespace Common.Core.Managers
{
    public class HistoryManager
    {
        private UIController _uiController;
        private IImageDocument _document;

        public HistoryManager(UIController uiController)
        {
            _uiController = uiController;
        }

        /// <summary>
        /// Without this call _document stays null and ToStep does nothing.
        /// </summary>
        public void SetManagers(IImageDocument document)
        {
            _document = document;
        }

        public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list, string currentStepID)
        {
            // The full list is sent before the current step ID, so the UI already knows the step
            // when it is marked current.
            _uiController?.HistoryStepsChanged(list);
            _uiController?.HistoryCurrentStepChanged(currentStepID);
        }

        internal void HistoryCurrentStepChanged(HistoryStepInfo historyStep)
        {
            // The document is changed before the UI is told that the current step changed and that
            // the user changed it.
            ToStep(historyStep);
            _uiController?.HistoryCurrentStepChanged(historyStep.Guid);
            _uiController?.HistoryUserChangedStep();
        }

        private void ToStep(HistoryStepInfo historyStep)
        {
            if(_document == null)
            {
                return;
            }

            // The cache manager maps the step's Guid to the file that holds that step's state.
            var nameHistoryStepFile = _document.CacheManager.GetNameHistoryStepFile(historyStep.Guid);

            var model = new SetHistoryStepDocumentModel(_document, _uiController);
            model.SetStep(nameHistoryStepFile);
        }
    }
}
