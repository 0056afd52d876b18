/*
 * One setting of a filter over the document's effect (IEffectDTO) of that name. Value is what the
 * control shows and starts at the effect's value; ValueModel is the value the document holds.
 * Previews and commits go to the document's filters service: a commit with history records a step
 * named after the filter, one without only applies the value. SetDTO points the setting at the
 * effect of a filter the document has replaced, and shows that effect's value. The slider
 * background is built once from the effect's colour list: one colour gives a plain brush, more a
 * left-to-right gradient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace Aurora.Filters.Models
{
    public class EffectModel : IEffectModel
    {
        #region Fields
        protected IEffectDTO _dto;
        private double _value;
        private Brush _sliderBackground;
        #endregion

        #region Events
        public event Action ValueChanged;
        public event Action ValueUIChanged;
        public event Action ValueModelChanged;
        #endregion

        #region Properties
        public FilterModel ParentFilter { get; private set; }

        public string Name => _dto.Name;
        public string ParamName => _dto.ParamName;
        public string EffectName => _dto.EffectName;
        public double MinValue => _dto.MinValue;
        public double MaxValue => _dto.MaxValue;
        public double Default => _dto.Default;
        public bool IsHidden => _dto.IsHidden;
        public Common.Infrastructure.Enums.Effects EffectType => _dto.EffectType;

        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                ValueChanged?.Invoke();
                ValueUIChanged?.Invoke();
            }
        }

        /// <summary>
        /// The effect's UI converter turns the value into the number the user reads; without one
        /// it is the value itself.
        /// </summary>
        public double ValueUI => _dto.ConverterToUI != null ? _dto.ConverterToUI(_value, _dto) : _value;

        public double ValueModel => _dto.Value;

        public Brush SliderBackground => _sliderBackground ?? (_sliderBackground = CreateBackground(_dto.SliderBackgroundList));

        public bool IsValueChanged => _value != Default;
        #endregion

        #region Constructors
        public EffectModel(FilterModel parentFilter, IEffectDTO dto)
        {
            ParentFilter = parentFilter;
            _dto = dto;
            _value = dto.Value;
        }
        #endregion

        #region Methods
        public IEffectDTO GetDTO()
        {
            return _dto;
        }

        /// <summary>
        /// Events are raised only when the new effect holds another value than the one shown.
        /// </summary>
        public virtual void SetDTO(IEffectDTO dto)
        {
            _dto = dto;
            if (_value != dto.Value)
            {
                Value = dto.Value;
                ValueModelChanged?.Invoke();
            }
        }

        public virtual void PreviewUpdateValue(double value)
        {
            Value = value;
            ParentFilter.FiltersService?.PreviewUpdateEffect(_dto, value);
        }

        public virtual void UpdateValue(bool isSaveHistory = true)
        {
            var filtersService = ParentFilter.FiltersService;
            if (filtersService == null)
            {
                return;
            }

            if (isSaveHistory)
            {
                filtersService.UpdateEffect(ParentFilter.GetDTO().Name, _dto, _value);
            }
            else
            {
                filtersService.UpdateEffect(_dto, _value);
            }

            ValueModelChanged?.Invoke();
        }

        public virtual void SetVisualValue(double value)
        {
            Value = value;
        }

        public virtual void Reset()
        {
            Value = Default;
        }

        private static Brush CreateBackground(List<string> colors)
        {
            if (colors == null || colors.Count == 0)
            {
                return null;
            }

            Brush brush;
            if (colors.Count == 1)
            {
                brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colors[0]));
            }
            else
            {
                var stops = colors.Select((color, i) =>
                    new GradientStop((Color)ColorConverter.ConvertFromString(color), (double)i / (colors.Count - 1)));
                brush = new LinearGradientBrush(new GradientStopCollection(stops), new Point(0, 0.5), new Point(1, 0.5));
            }

            brush.Freeze();
            return brush;
        }
        #endregion
    }
}
