/*
 * Wraps a dodge/burn filter with an amount slider and a toggle that starts or stops painting on
 * the model. The toggle's checked state starts from the model's dodge/burn mode. Outside events
 * force it back to false whenever the current layer changes or the app navigates to a view other
 * than View. The command itself only toggles the model and leaves the checked state to the
 * binding.
 */
using Aurora.Filters.Models.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Commands;
using Prism.Events;
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.Filters
{
    public class DodgeBurnViewModel : BaseFilterViewModel
    {
        #region private members

        /// <summary>
        /// Taken from the shared EventContainer so this view model can receive application-wide
        /// layer and navigation events.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private DodgeBurn _model;
        /// <summary>
        /// Nullable so a three-state toggle can bind to it. The setter raises change notification
        /// on every assignment, even when the value is unchanged.
        /// </summary>
        private bool? _isStartPaintChecked;
        private DelegateCommand _startPaintingCommand;

        #endregion private members

        #region .ctor

        public DodgeBurnViewModel(DodgeBurn model)
        {
            _model = model;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion .ctor

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }

        #endregion public methods
        #region properties

        public SliderViewModel Amount { get; set; }

        public bool? IsStartPaintChecked
        {
            get { return _isStartPaintChecked; }
            set
            {
                _isStartPaintChecked = value;
                RaisePropertyChanged(() => IsStartPaintChecked);
            }
        }

        #endregion properties

        #region commands

        public DelegateCommand StartPaintingCommand
        {
            get
            {
                return _startPaintingCommand ??
                       (_startPaintingCommand = new DelegateCommand(StartPaintingCommandExecute));
            }
        }

        #endregion commands

        #region private methods

        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
            // Seeded from the model, so if the model is already in dodge/burn mode the toggle
            // opens checked.
            IsStartPaintChecked = _model.IsDodgeBurnMode;

            // Both subscriptions run their handlers on the UI thread, where bound properties may
            // be changed. Passing false means Prism keeps only a weak reference to this
            // subscriber.
            _eventAggregator.GetEvent<CurrentLayerChanged>()
                .Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);

            _eventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
        }

        #endregion private methods

        #region private commands

        private void StartPaintingCommandExecute()
        {
            _model.TogglePainting();
        }

        #endregion private commands

        #region private event handlers

        private void OnCurrentLayerChanged(ILayer layer)
        {
            IsStartPaintChecked = false;
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            if (view != NavigationToViewEnum.View)
            {
                IsStartPaintChecked = false;
            }
        }

        #endregion private event handlers
    }
}
