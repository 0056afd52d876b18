/*
 * Wraps one image effect so the console's relative turns can nudge it. SetValue applies each step
 * at once and restarts a two-second timer. Only after turns pause for that long does the timer
 * write the current value again, with the last argument true. ResetValue stops the timer and
 * restores the effect's default with that argument false.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using System;
using System.Timers;

namespace Common.Loupedeck.Models
{
    internal class LoupedeckEffect
    {
        public string ParamName
        {
            get => _effectDTO.ParamName;
        }

        public Filters FilterType { get; }

        private const double HISTORY_WRITE_DELAY_MS = 2000;
        private IEffectDTO _effectDTO;
        private IImageDocument _imageDoc;
        private Timer _delayTimer;
        private string _filterName;

        public LoupedeckEffect(IEffectDTO effect, IImageDocument doc, string filterName, Filters filterType)
        {
            // If either argument is null the object stays empty, and SetValue and ResetValue then
            // skip the update because _effectDTO is null.
            if (effect is null) return;
            if (doc is null) return;
            _effectDTO = effect;
            _imageDoc = doc;
            _filterName = filterName;
            FilterType = filterType;
        }

        public void SetValue(double value)
        {
            if (_delayTimer == null)
                InitDelayTimer();
            _delayTimer.Stop();
            _delayTimer.Start();
            if (_effectDTO is not null)
            {
                // value is a step, not a target: on a -1..1 effect a step of 5 adds 5 × 0.02 =
                // 0.1, and on a 0..100 effect it adds 5.
                var newValue = _effectDTO.Value + (value * CoeffByRange());
                // A step that would leave the effect's range is dropped whole rather than clamped
                // to the limit.
                if (newValue >= _effectDTO.MinValue && newValue <= _effectDTO.MaxValue)
                    _imageDoc.FiltersService?.UpdateEffect(_effectDTO, newValue);
            }
        }

        public void ResetValue()
        {
            _delayTimer?.Stop();

            if (_effectDTO is not null)
                _imageDoc.FiltersService?.UpdateEffect(_filterName, _effectDTO, _effectDTO.Default, false);
        }

        private void OnDelayTimerTick(object sender, EventArgs e)
        {
            WriteEffectToHistory();
            // System.Timers.Timer repeats by default, so stopping it here limits the write to once
            // per pause.
            _delayTimer?.Stop();
        }

        private void WriteEffectToHistory()
        {
            if (_effectDTO is not null)
                _imageDoc.FiltersService?.UpdateEffect(_filterName, _effectDTO, _effectDTO.Value, true);
        }

        private double CoeffByRange()
        {
            if (_effectDTO.MaxValue - _effectDTO.MinValue <= 20)
            {
                return 0.02;
            }
            else
            {
                return 1.0;
            }
        }
        private void InitDelayTimer()
        {
            _delayTimer = new Timer(HISTORY_WRITE_DELAY_MS);
            _delayTimer.Elapsed += OnDelayTimerTick;
        }

        ~LoupedeckEffect() 
        {
            if(_delayTimer != null)
            {
                _delayTimer.Elapsed -= OnDelayTimerTick;
                _delayTimer.Dispose();
            }
        }
    }
}
