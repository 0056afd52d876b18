/*
 * View model of a filter that has none of its own, such as HSL or the hidden develop filter: its
 * settings are sliders over the model's visible settings, built again whenever the model changes
 * which settings are visible (HSL's hue, saturation and luminance groups).
 */
using System.Collections.Generic;
using System.Linq;
using Aurora.Filters.Models;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class FilterViewModel : BaseFilterViewModel
    {
        private readonly FilterModel _model;
        private List<object> _settings;

        public FilterViewModel(FilterModel model)
        {
            _model = model;
            _model.VisibleEffectsChanged += () =>
            {
                _settings = null;
                RaisePropertyChanged(() => Settings);
            };
        }

        public override List<object> Settings => _settings ?? (_settings = _model.GetVisibleEffects()
            .Select(effect => (object)new SliderViewModel(effect))
            .ToList());

        public override FilterModel GetModel()
        {
            return _model;
        }
    }
}
