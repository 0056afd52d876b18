/*
 * Base view model for white-balance panels. It exposes Temperature and Tint sliders and a picker
 * toggle backed by a WhiteBalanceContainer preset model. Init builds the sliders and seeds the
 * picker state from the model. It then subscribes to layout, layer and navigation events so that
 * the picker is switched off when the working context changes. ShowPickerCommand passes the toggle
 * request to the model.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

using Prism.Commands;
using Prism.Events;

using System;

namespace Aurora.Filters.ViewModels.Filters
{
    public abstract class WhiteBalanceContainerViewModel : BaseFilterPresetViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        #region Properties
        /// <summary>
        /// Recomputed on every read by casting the base preset model. The cast yields null if that
        /// model is not a WhiteBalanceContainer.
        /// </summary>
        private WhiteBalanceContainer _model => _filterPresetModel as WhiteBalanceContainer;

        private bool? _isShowPickerChecked;
        #endregion

        #region Commands
        private DelegateCommand _showPickerCommand;
        #endregion

        #region ViewModel
        public SliderViewModel Temperature { get; set; }
        public SliderViewModel Tint { get; set; }
        public bool? IsShowPickerChecked {
            get
            {
                return _isShowPickerChecked;
            }
            set
            {
                _isShowPickerChecked = value;
                RaisePropertyChanged(() => IsShowPickerChecked);
            }
        }
        #endregion

        #region Commands
        public DelegateCommand ShowPickerCommand => _showPickerCommand ??
            (_showPickerCommand = new DelegateCommand(ShowPickerCommandExecute));
        #endregion

        #region Constructors
        protected WhiteBalanceContainerViewModel(WhiteBalanceContainer model) : base(model)
        {
            // The aggregator is taken from the shared EventContainer and must be set before Init,
            // which subscribes through it.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }
        #endregion

        #region Methods
        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Temperature = new SliderViewModel(_model.Temperature);
            Tint = new SliderViewModel(_model.Tint);
            // Seeds the toggle from the model's current picker mode. Later changes reach this
            // property only through the setter.
            IsShowPickerChecked = _model.IsPickerMode;

            // The events are delivered on the UI thread, so the handlers can raise property
            // changes for bindings directly.
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
        }

        private void ShowPickerCommandExecute()
        {
            _model.ToggleShowPicker();
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            // A layout change unchecks the toggle and switches the model's picker mode off, as a
            // layer change does.
            OnCurrentLayerChanged(layout);
        }

        private void OnCurrentLayerChanged(ILayout layout)
        {
            // Toggles only when picker mode is on, so a layer change never switches the picker on.
            if (_model.IsPickerMode)
                _model.ToggleShowPicker();
            IsShowPickerChecked = false;
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            // Navigating anywhere except StartPage unchecks the picker toggle.
            if (view != NavigationToViewEnum.StartPage)
                IsShowPickerChecked = false;
        }
        #endregion
    }
}
