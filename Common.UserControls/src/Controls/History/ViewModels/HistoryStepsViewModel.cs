/*
 * Presents the edit-history steps and the selected step for binding, and decides when the shared
 * undo, redo and save commands are enabled. HistoryStepsModel forwards application events into two
 * callbacks. HistoryStepsListChanged replaces the whole list, and HistoryCurrentStepChanged
 * records the applied step's Guid and selects that step. A user's choice is sent as the selected
 * step's Guid through the mediator's HistoryStep command, and the resulting current-step event
 * then moves the selection. Undo, redo and save availability combines the selection's position in
 * the list with the model's module check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.MVVM;
using Common.UserControls.Controls.History.Models;
using Prism.Commands;

namespace Common.UserControls.Controls.History.ViewModels
{
    public class HistoryStepsViewModel : ObservableItem
    {
        private HistoryStepsModel _historyStepsModel;
        private ObservableCollection<IHistoryStepInfo> _historyStepsList;
        private IHistoryStepInfo _selectedHistoryStep;
        private string _actualStepInHistory;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private DelegateCommand _resetHistoryCommand;
        private DelegateCommand _historyStepCommand;

        public ObservableCollection<IHistoryStepInfo> HistoryStepsList
        {
            get => _historyStepsList;
            set
            {
                if (_historyStepsList != value)
                {
                    _historyStepsList = value;
                    RaisePropertyChanged(() => HistoryStepsList);
                }
            }
        }

        public IHistoryStepInfo SelectedHistoryStep
        {
            get => _selectedHistoryStep;
            set
            {
                if (_selectedHistoryStep != value)
                {
                    _selectedHistoryStep = value;
                    RaisePropertyChanged(() => SelectedHistoryStep);
                    RaiseCanExecuteHistoryCommand();
                }
            }
        }

        /// <summary>
        /// This command has no can-execute function; its guard is inside HistoryStepCommandExecute.
        /// </summary>
        public DelegateCommand HistoryStepCommand => _historyStepCommand ?? (_historyStepCommand = new DelegateCommand(HistoryStepCommandExecute));
        public DelegateCommand ResetHistoryCommand => _resetHistoryCommand ?? (_resetHistoryCommand = new DelegateCommand(ResetHistoryCommandExecute, ResetHistoryCommandCanExecute));

        /// <summary>
        /// Without a model argument, a new HistoryStepsModel is created, and it subscribes to the
        /// history events itself.
        /// </summary>
        public HistoryStepsViewModel(HistoryStepsModel model = null)
        {
            _historyStepsModel = model ?? new HistoryStepsModel();
            Init();
        }

        public void ResetHistoryCommandExecute()
        {
            // This only changes the selection and applies nothing. ResetHistoryCommandCanExecute
            // is false for a null or empty list.
            SelectedHistoryStep = HistoryStepsList[HistoryStepsList.Count - 1];
        }

        public bool HistoryCommandCanExecute()
        {
            return HistoryStepsList?.Count > 1 && _historyStepsModel.CanExecuteUndoRedoHistory();
        }

        public bool ResetHistoryCommandCanExecute()
        {
            // Uses a reference comparison: the command is enabled unless the last step is already
            // selected.
            return HistoryStepsList != null && HistoryStepsList.Count > 0 && SelectedHistoryStep != HistoryStepsList[HistoryStepsList.Count - 1];
        }

        public void HistoryStepCommandExecute()
        {
            // Does nothing when no step is selected or when the selected step is the one already
            // applied.
            if (SelectedHistoryStep == null || _actualStepInHistory == SelectedHistoryStep.Guid)
            {
                return;
            }
            
            _mediatorContainer.HistoryCommands.HistoryStep.Execute(SelectedHistoryStep.Guid);
        }

        private void Init()
        {
            _historyStepsModel.ResetHistoryCanExecuteAction = ResetHistoryCommand.RaiseCanExecuteChanged;
            _historyStepsModel.HistoryStepsListChanged = HistoryStepsListChanged;
            _historyStepsModel.HistoryCurrentStepChanged = HistoryCurrentStepChanged;

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _mediatorContainer.HistoryCommands.Redo.FunctionCanExecute = RedoCommandCanExecute;
            _mediatorContainer.HistoryCommands.Undo.FunctionCanExecute = UndoCommandCanExecute;
            // Save is enabled under exactly the same condition as Undo.
            _mediatorContainer.FilesCommands.Save.FunctionCanExecute = UndoCommandCanExecute;
        }

        private void HistoryCurrentStepChanged(string id)
        {
            _actualStepInHistory = id;
            // An id that is not in the list leaves the selection null.
            SelectedHistoryStep = HistoryStepsList?.FirstOrDefault(x => x.Guid == id);

            RaiseCanExecuteHistoryCommand();
        }

        private void HistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            // A new collection instance is built on every change, so bindings see a
            // HistoryStepsList property change; the selection is left untouched here.
            HistoryStepsList = new ObservableCollection<IHistoryStepInfo>(list);
            RaiseCanExecuteHistoryCommand();
        }

        private void RaiseCanExecuteHistoryCommand()
        {
            ResetHistoryCommand.RaiseCanExecuteChanged();
        }

        private bool UndoCommandCanExecute()
        {
            bool canExecute = false;
            
            if (HistoryStepsList != null)
            {
                // Undo is off when the selection is the last item. With three steps and index 2
                // selected, this returns false while Redo returns true, provided the current
                // module allows history.
                canExecute = HistoryStepsList.IndexOf(SelectedHistoryStep) != HistoryStepsList.Count - 1 && _historyStepsModel.CanExecuteUndoRedoHistory();
            }

            return canExecute;
        }

        private bool RedoCommandCanExecute()
        {
            bool canExecute = false;
            
            if (HistoryStepsList != null)
            {
                canExecute = HistoryStepsList.IndexOf(SelectedHistoryStep) != 0 && _historyStepsModel.CanExecuteUndoRedoHistory();
            }

            return canExecute;
        }
    }
}
