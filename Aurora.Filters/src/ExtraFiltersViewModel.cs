/*
 * Runs the side panel that shows either the lens-correction controls or the transform controls for
 * the current layer's lens-correction filter. Turning on one flag and then running its command
 * clears the other flag, gets or creates the filter through the shared group model, builds its
 * view model and disables the main filter list. Every flag change runs CheckFilters, which
 * re-enables the list once both flags are off. The panel closes through the Done command, the
 * mediator's move-done action or the extra-filter model's close callback, and each of these clears
 * both flags.
 */
using Aurora.Core.Documents;
using Aurora.Filters.Models.Factories;
using Aurora.Filters.ViewModels.Filters;
using Common.Filters.DataModels;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;
using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels
{
    /// <summary>
    /// Uses the FiltersGroupModel passed in by its owner, so enabling, disabling and
    /// lens-correction lookups all act on the same group that the main filter list shows.
    /// </summary>
    public class ExtraFiltersViewModel : ObservableItem
    {
        private FiltersGroupModel _filtersGroupModel;
        /// <summary>
        /// Created in Init. Its callbacks send close requests and enabled-state changes back into
        /// this view model.
        /// </summary>
        private ExtraFilterModel _extraFilterModel;

        private BaseFilterViewModel _lensCorrectionViewModel;
        /// <summary>
        /// Recomputed on every group reinit from whether the group can hold a lens-correction
        /// filter.
        /// </summary>
        private bool _isCanShowExtraFilters;

        /// <summary>
        /// Each command clears the other flag before it builds the filter, so after a command runs
        /// at most one of these two flags is true.
        /// </summary>
        private bool _isShowLensCorrection;
        private bool _isShowTransform;

        /// <summary>
        /// Tracks whether the main filter list is enabled. DisableAllFilters and EnableAllFilters
        /// check it, so the group model is called only when the state really changes.
        /// </summary>
        private bool _isEnabledFilters;
        private bool _isEnabledExtraFilters;

        #region Commands

        private DelegateCommand _lensCorrectionFilterCommand;
        public DelegateCommand LensCorrectionFilterCommand
        {
            get
            {
                if (_lensCorrectionFilterCommand == null)
                {
                    // The command can run only while the lens-correction permission is enabled,
                    // and even then it does nothing unless IsShowLensCorrection is already true.
                    _lensCorrectionFilterCommand = new DelegateCommand(LensCorrectionFilterCommandExecute, LensCorrectionFilterCommandCanExecute);
                }
                return _lensCorrectionFilterCommand;
            }
        }

        private DelegateCommand _doneCommand;
        public DelegateCommand DoneCommand
        {
            get
            {
                if (_doneCommand == null)
                {
                    // Done only closes the panel. Init also sets this same method as the
                    // mediator's move-done action.
                    _doneCommand = new DelegateCommand(DoneCommandExecute);
                }
                return _doneCommand;
            }
        }

        private DelegateCommand _resetCommand;
        public DelegateCommand ResetCommand
        {
            get
            {
                if (_resetCommand == null)
                {
                    // Reset acts only on the panels whose flags are currently set.
                    _resetCommand = new DelegateCommand(ResetCommandExecute);
                }
                return _resetCommand;
            }
        }

        private DelegateCommand _transformFilterCommand;
        public DelegateCommand TransformFilterCommand
        {
            get
            {
                if (_transformFilterCommand == null)
                {
                    // The command can run only while the transform permission is enabled, and it
                    // does nothing unless IsShowTransform is already true.
                    _transformFilterCommand = new DelegateCommand(TransformFilterCommandExecute, TransformFilterCommandCanExecute);
                }
                return _transformFilterCommand;
            }
        }

        #endregion

        /// <summary>
        /// Both panels use this one view model, including the transform reset. The group view model
        /// checks it first when it looks up a filter by ID.
        /// </summary>
        public BaseFilterViewModel LensCorrectionViewModel
        {
            get { return _lensCorrectionViewModel; }
            set
            {
                if (value != _lensCorrectionViewModel)
                {
                    _lensCorrectionViewModel = value;
                    RaisePropertyChanged(() => LensCorrectionViewModel);
                }
            }
        }

        public bool IsCanShowExtraFilters
        {
            get { return _isCanShowExtraFilters; }
            set
            {
                if (_isCanShowExtraFilters != value)
                {
                    _isCanShowExtraFilters = value;
                    RaisePropertyChanged(() => IsCanShowExtraFilters);
                }
            }
        }

        public bool IsEnabledFilters
        {
            get { return _isEnabledFilters; }
            set
            {
                if (_isEnabledFilters != value)
                {
                    _isEnabledFilters = value;
                    RaisePropertyChanged(() => IsEnabledFilters);
                }
            }
        }

        public bool IsEnabledExtraFilters
        {
            get { return _isEnabledExtraFilters; }
            set
            {
                if (_isEnabledExtraFilters != value)
                {
                    _isEnabledExtraFilters = value;
                    RaisePropertyChanged(() => IsEnabledExtraFilters);
                }
            }
        }
        
        /// <summary>
        /// After notifying, the setter runs CheckFilters. Clearing this flag while lens correction
        /// is also off therefore re-enables the main list.
        /// </summary>
        public bool IsShowTransform
        {
            get { return _isShowTransform; }
            set
            {
                if (_isShowTransform != value)
                {
                    _isShowTransform = value;
                    RaisePropertyChanged(() => IsShowTransform);

                    CheckFilters();
                }
            }
        }

        public bool IsShowLensCorrection
        {
            get { return _isShowLensCorrection; }
            set
            {
                if (_isShowLensCorrection != value)
                {
                    _isShowLensCorrection = value;
                    RaisePropertyChanged(() => IsShowLensCorrection);

                    CheckFilters();
                }
            }
        }
        
        /// <summary>
        /// The permission is read each time the getter runs. Only Init raises a change notification
        /// for it.
        /// </summary>
        public bool IsLensCorrectionVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.FilterRBLensCorrection); }
        }
        
        public bool IsTransformVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.FilterTransform); }
        }

        public void DoneCommandExecute()
        {
            ExtraFilterClose();
        }
        
        /// <summary>
        /// If both flags are set, both resets run. If neither is set, nothing happens.
        /// </summary>
        public void ResetCommandExecute()
        {
            if (IsShowLensCorrection)
            {
                ResetLensCorrection();
            }

            if (IsShowTransform)
            {
                ResetTransform();
            }
        }

        public ExtraFiltersViewModel(FiltersGroupModel filtersGroupModel)
        {
            _filtersGroupModel = filtersGroupModel;

            Init();
        }

        private void Init()
        {
            IsEnabledFilters = true;
            IsEnabledExtraFilters = true;
            _extraFilterModel = new ExtraFilterModel();
            // The model gets delegates rather than a reference to this type, so it can close the
            // panel or change the extra-filter enabled state on its own.
            _extraFilterModel.ExtraFilterClose = new Action(ExtraFilterClose);
            _extraFilterModel.ExtraFilterIsEnabledCahnged = new Action<bool>(ExtraFilterIsEnabledCahnged);

            ICommonCommandMediatorContainer mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // The action is assigned, not added, on the shared mediator, so the most recently
            // created instance handles move-done.
            mediator.ModesCommands.MoveDone.ActionExecute = DoneCommandExecute;
            
            // Raising these once makes the bindings read the permissions when the panel starts.
            RaisePropertyChanged(() => IsLensCorrectionVisible);
            RaisePropertyChanged(() => IsTransformVisible);
        }

        private void LensCorrectionFilterCommandExecute()
        {
            if (IsShowLensCorrection)
            {
                // Clearing transform runs CheckFilters while lens correction is still on, so the
                // list stays disabled and only the rotate ability is updated.
                IsShowTransform = false;

                CreateExtraFilter();
                DisableAllFilters();
            }
        }

        private bool LensCorrectionFilterCommandCanExecute()
        {
            return IsLensCorrectionVisible;
        }

        private void TransformFilterCommandExecute()
        {
            if (IsShowTransform)
            {
                // This mirrors the lens-correction command: clearing the lens flag keeps the list
                // disabled because transform is already on.
                IsShowLensCorrection = false;

                CreateExtraFilter();
                DisableAllFilters();
            }
        }

        private bool TransformFilterCommandCanExecute()
        {
            return IsTransformVisible;
        }

        private void ExtraFilterClose()
        {
            // Each clear runs CheckFilters. After the second flag is cleared both are off, so the
            // main list is enabled again.
            if (IsShowTransform)
            {
                IsShowTransform = false;
            }

            if (IsShowLensCorrection)
            {
                IsShowLensCorrection = false;
            }
        }

        private void ExtraFilterIsEnabledCahnged(bool isExtraEnabled)
        {
            IsEnabledExtraFilters = isExtraEnabled;
        }

        private void CreateExtraFilter()
        {
            // This uses get-or-create, unlike the reinit path, which only reads. A null result
            // keeps the previous view model.
            IFilterDTO lensCorrectionDTO = _filtersGroupModel.GetOrCreateLensCorrectionFilter();
            if (lensCorrectionDTO != null)
            {
                LensCorrectionViewModel = FactoryFilters.GetFilter(_filtersGroupModel, lensCorrectionDTO, AuroraImageDocumentContainer.Instance.CurrentImageDocument);
            }
        }

        private void CheckFilters()
        {
            // Re-enable only when neither panel is open. While either panel is open, the list
            // stays disabled.
            if (!IsShowLensCorrection && !IsShowTransform)
            {
                EnableAllFilters();
            }
            
            // This runs on every flag change, whether a panel opens or closes.
            _extraFilterModel.ChangeRotateAbility();
        }

        private void DisableAllFilters()
        {
            // The guard stops the group model from being told to disable twice in a row.
            if (!IsEnabledFilters)
            {
                return;
            }

            IsEnabledFilters = false;
            _filtersGroupModel.SetAllFilterDisableForExtraFilter();
        }

        private void EnableAllFilters()
        {
            if (IsEnabledFilters)
            {
                return;
            }

            IsEnabledFilters = true;
            _filtersGroupModel.SetAllFilterEnableForExtraFilter();
        }

        public BaseFilterViewModel GetFilterViewModel()
        {
            // Returns null when the current group has no lens-correction filter.
            return LensCorrectionViewModel;
        }

        public void OnReinitFiltersGroup(IFiltersGroupDTO filtersGroup)
        {
            // Clearing first means a failed check or a missing filter leaves no view model from
            // the previous layer.
            LensCorrectionViewModel = null;

            IsCanShowExtraFilters = _filtersGroupModel.IsCanContainLensCorrectionFilter();
            if (!IsCanShowExtraFilters)
            {
                LensCorrectionViewModel = null;
                return;
            }

            // This only reads and never creates the filter. A group without one keeps a null view
            // model until a command runs CreateExtraFilter.
            IFilterDTO lensCorrectionDTO = _filtersGroupModel.GetLensCorrectionFilter();
            if (lensCorrectionDTO == null)
            {
                LensCorrectionViewModel = null;
                return;
            }

            LensCorrectionViewModel = FactoryFilters.GetFilter(_filtersGroupModel, lensCorrectionDTO, AuroraImageDocumentContainer.Instance.CurrentImageDocument);
        }

        private void ResetTransform()
        {
            (LensCorrectionViewModel as Aurora.Filters.ViewModels.Filters.LensCorrectionViewModel)?.ResetTransform();
        }

        private void ResetLensCorrection()
        {
            (LensCorrectionViewModel as Aurora.Filters.ViewModels.Filters.LensCorrectionViewModel)?.ResetLensCorrection();
        }
    }
}
