/*
 * Adapts a TopBottomLighting model for its panel. The constructor stores the model, then Init
 * wraps each of its five lighting settings in a SliderViewModel. GetModel returns the same model
 * instance.
 */
using Common.MVVM;
using Common.Localizer.Helpers;

using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

using Prism.Commands;


namespace Aurora.Filters.ViewModels.Filters
{
    public class TopBottomLightingViewModel : BaseFilterViewModel
    {
        #region Fields
        private TopBottomLighting _model;
        #endregion

        #region Constructors
        public TopBottomLightingViewModel(TopBottomLighting model)
        {
            _model = model;
            // Must follow the assignment, because Init reads every slider source from _model.
            Init();
        }
        #endregion

        #region ViewModels
        public SliderViewModel Top { get; set; }
        public SliderViewModel Bottom { get; set; }
        public SliderViewModel Blend { get; set; }
        public SliderViewModel Shift { get; set; }
        public SliderViewModel Rotation { get; set; }
        #endregion

        #region Methods
        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Top = new SliderViewModel(_model.Top);
            Bottom = new SliderViewModel(_model.Bottom);
            Blend = new SliderViewModel(_model.Blend);
            // The model's HorizontalShift setting is exposed to the panel under the name Shift.
            Shift = new SliderViewModel(_model.HorizontalShift);
            Rotation = new SliderViewModel(_model.Rotation);
        }
        #endregion
    }
}
