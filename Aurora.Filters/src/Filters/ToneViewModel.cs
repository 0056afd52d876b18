/*
 * Adapts a Tone model for its panel by wrapping each of its seven tone settings in a
 * SliderViewModel. The model is stored first, and Init then builds the sliders from its members.
 * GetModel returns the same model instance.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ToneViewModel : BaseFilterViewModel
    {
        #region Fields
        private Tone _model;
        #endregion

        #region Constructors
        public ToneViewModel(Tone model)
        {
            _model = model;
            // Init dereferences _model, so it must run after the assignment above.
            Init();
        }
        #endregion

        #region ViewModels
        public SliderViewModel Exposure { get; set; }
        public SliderViewModel Contrast { get; set; }
        public SliderViewModel SmartTone { get; set; }
        public SliderViewModel Highlights { get; set; }
        public SliderViewModel Shadows { get; set; }
        public SliderViewModel Whites { get; set; }
        public SliderViewModel Blacks { get; set; }
        #endregion

        #region Methods
        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            // Every slider is built from the matching model setting, so slider edits reach the
            // model the view model returns from GetModel.
            Exposure = new SliderViewModel(_model.Exposure);
            Contrast = new SliderViewModel(_model.Contrast);
            SmartTone = new SliderViewModel(_model.SmartTone);
            Highlights = new SliderViewModel(_model.Highlights);
            Shadows = new SliderViewModel(_model.Shadows);
            Whites = new SliderViewModel(_model.Whites);
            Blacks = new SliderViewModel(_model.Blacks);
        }
        #endregion
    }
}
