/*
 * Connects the application's history events and shared history commands to whoever sets its public
 * callbacks. The CurrentStepChanged and StepsChanged events are subscribed on the UI thread, and
 * their payloads are passed unchanged to HistoryCurrentStepChanged and HistoryStepsListChanged. A
 * callback left null simply drops its event. Undo and redo calls go to the mediator's
 * HistoryCommands, and CanExecuteUndoRedoHistory blocks history navigation in certain editing
 * modules.
 */
using System;
using System.Collections.Generic;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Common.UserControls.Controls.History.Models
{
    public class HistoryStepsModel
    {
        protected IEventAggregator _eventAggregator;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private IImageDocument _document;
        private HistoryCommandManager _historyCommands;
        /// <summary>
        /// These are public fields rather than events, so assigning one replaces any earlier
        /// handler and only one listener receives each callback.
        /// </summary>
        public Action<IEnumerable<IHistoryStepInfo>> HistoryStepsListChanged;
        public Action<string> HistoryCurrentStepChanged;
        public Action HistoryCanExecuteAction;
        public Action ResetHistoryCanExecuteAction;
        public Action UndoCanExecuteAction;
        public Action RedoCanExecuteAction;

        public HistoryStepsModel()
        {
            Init();
        }

        public void UndoExecute()
        {
            _historyCommands.Undo.Execute();
        }
		
        public bool UndoCanExecute()
        {
            return _historyCommands.Undo.CanExecute();
        }
		
        public void RedoExecute()
        {
            _historyCommands.Redo.Execute();
        }
		
        public bool RedoCanExecute()
        {
            return _historyCommands.Redo.CanExecute();
        }
        
        /// <summary>
        /// Asks NavigationManager for the current module: Retouch, Scale, Clarity and ScanToSave
        /// return false, and every other module returns true.
        /// </summary>
        public bool CanExecuteUndoRedoHistory()
        {
            bool result = true;

            NavigationToViewEnum module = NavigationManager.Instance.GetCurrentModule();
            
            if (module == NavigationToViewEnum.Retouch || 
                module == NavigationToViewEnum.Scale || 
                module == NavigationToViewEnum.Clarity ||
                module == NavigationToViewEnum.ScanToSave)    
            {
                result = false;
            }

            return result;
        }
        private void Init()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // ThreadOption.UIThread makes Prism deliver the payload on the UI thread, so the
            // callbacks can update bound collections and selection directly.
            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<StepsChanged>().Subscribe(OnHistoryStepsChanged, ThreadOption.UIThread);

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _historyCommands = _mediatorContainer.HistoryCommands;
        }

        private void OnHistoryCurrentStepChanged(string historyFileName)
        {
            // The string is forwarded as is; the view-model matches it against each step's Guid.
            RaiseHistoryCurrentStepChanged(historyFileName);
        }

        private void OnHistoryStepsChanged(IEnumerable<IHistoryStepInfo> listHistorySteps)
        {
            RaiseHistoryStepsListChanged(listHistorySteps);
        }

        private void RaiseHistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            // Passes the sequence itself rather than a copy; the view-model copies it into a new
            // collection.
            HistoryStepsListChanged?.Invoke(list);
        }

        private void RaiseHistoryCurrentStepChanged(string fileName)
        {
            HistoryCurrentStepChanged?.Invoke(fileName);
        }
    }
}
