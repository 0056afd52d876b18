/*
 * Adapts one effect setting (IEffectModel) to a slider. It exposes the setting's range, default,
 * current values and background, and turns slider input into model updates. The preview command
 * forwards a value while the user is dragging. The update command, which the Value setter also
 * uses, snaps near-default input onto Default, commits the value and refreshes bindings. The reset
 * command restores the default. The model's three change events are relayed as PropertyChanged for
 * the matching properties, so bindings stay current whoever changes the model.
 */
using Common.MVVM;
using Common.Filters.Interfaces;
using Common.Localizer.Helpers;

using Prism.Commands;

using System;
using System.Windows.Media;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    public class BaseEffectViewModel : ObservableItem
    {
        #region Fields
        protected IEffectModel _model;

        private DelegateCommand<double?> _previewUpdateValueCommand;
        private DelegateCommand<double?> _setDefaultValueCommand;
        private DelegateCommand<double?> _updateValueCommand;

        /// <summary>
        /// Values closer than 0.0001 count as equal. For example, with a default of 50, a commit of
        /// 49.99995 snaps to exactly 50.
        /// </summary>
        private readonly double _tolerance = 0.0001;
        #endregion

        #region Properties
        public string Caption
        {
            get { return ((string) TranslatorExtension.Translate(_model.Name)); }
        }
        public double Minimum { get { return _model.MinValue; } }
        public double Maximum { get { return _model.MaxValue; } }
        public double Default { get { return _model.Default; } }
        public double ValueUI { get { return _model.ValueUI; } }
        public double ValueModel { get { return _model.ValueModel; } }
        public Brush SliderBackground { get { return _model.SliderBackground; } }
        public bool IsValueChanged { get { return _model.IsValueChanged; } }
        /// <summary>
        /// The setter commits through UpdateValueCommandExecute, so a two-way binding and
        /// UpdateValueCommand take the same path.
        /// </summary>
        public double Value { get { return _model.Value; } set { UpdateValueCommandExecute(value); } }
        /// <summary>
        /// A LinearGradientBrush background disables the selection range; any other brush, or null,
        /// enables it.
        /// </summary>
        public bool IsSelectionRangeEnabled { get {
                if (SliderBackground is LinearGradientBrush) return false;
                return true;        } }
        #endregion

        #region Commands
        public DelegateCommand<double?> PreviewUpdateValueCommand
        {
            get { return _previewUpdateValueCommand ?? (_previewUpdateValueCommand = new DelegateCommand<double?>(PreviewUpdateValueCommandExecute)); }
            protected set
            {
                _previewUpdateValueCommand = value;
                RaisePropertyChanged(() => PreviewUpdateValueCommand);
            }
        }

        public DelegateCommand<double?> UpdateValueCommand
        {
            get { return _updateValueCommand ?? (_updateValueCommand = new DelegateCommand<double?>(UpdateValueCommandExecute)); }
            protected set
            {
                _updateValueCommand = value;
                RaisePropertyChanged(() => UpdateValueCommand);
            }
        }

        public DelegateCommand<double?> SetDefaultValueCommand
        {
            get { return _setDefaultValueCommand ?? (_setDefaultValueCommand = new DelegateCommand<double?>(SetDefaultValueCommandExecute)); }
            protected set
            {
                _setDefaultValueCommand = value;
                RaisePropertyChanged(() => SetDefaultValueCommand);
            }
        }
        #endregion

        #region Constructors
        public BaseEffectViewModel(IEffectModel model)
        {
            _model = model;

            // Relays changes made on the model side, so bindings refresh even when the value is
            // changed outside this view model.
            _model.ValueChanged += new Action(() => 
            {
                OnModelValueChanged();
            });

            _model.ValueUIChanged += new Action(() =>
            {
                OnValueUIChanged();
            });

            _model.ValueModelChanged += new Action(() =>
            {
                OnValueModelChanged();
            });
        }
        #endregion

        #region Methods
        public void SetDefaultValue()
        {
            // This is an exact comparison. A value within tolerance of the default but not equal
            // to it still goes through Reset.
            if (_model.Value == Default)
                return;

            _model.Reset();
            _model.UpdateValue(true);

            // The properties are raised here as well as through ValueChanged, so Value and
            // IsValueChanged refresh after a reset.
            OnModelValueChanged();
        }

        protected virtual void PreviewUpdateValueCommandExecute(double? update)
        {
            if (!update.HasValue)
                return;

            // Skips previews that would not move the value. For example, with a current value of
            // 10, an incoming 10.00005 is ignored.
            if(Math.Abs(_model.Value - update.Value) > _tolerance)
            {
                _model.PreviewUpdateValue(update.Value);
            }
        }

        protected virtual void UpdateValueCommandExecute(double? update)
        {
            if(!update.HasValue)
                return;

            var newValue = update.Value;

            // Near-default input snaps: SetVisualValue places the slider on Default, and the model
            // receives exactly Default instead of the nearby value.
            if(Math.Abs(_model.Default - update.Value) < _tolerance)
            {
                _model.SetVisualValue(Default);
                newValue = Default;
            }

            // Value is assigned before UpdateValue(true), so the update applies the new value.
            _model.Value = newValue;
            _model.UpdateValue(true);

            OnModelValueChanged();
        }

        protected virtual void SetDefaultValueCommandExecute(double? update)
        {
            // The command parameter is ignored; a reset always restores the model's default.
            SetDefaultValue();
        }

        private void OnModelValueChanged()
        {
            RaisePropertyChanged(() => Value);
            RaisePropertyChanged(() => IsValueChanged);
        }

        private void OnValueUIChanged()
        {
            RaisePropertyChanged(() => ValueUI);
        }

        private void OnValueModelChanged()
        {
            RaisePropertyChanged(() => ValueModel);
        }
        #endregion
    }
}
