/*
 * Presents a dramatic filter as five sliders: amount, contrast, local contrast, brightness and
 * saturation. The constructor stores the model and then calls Init, which wraps each matching
 * model parameter in a SliderViewModel. GetModel returns the same model instance.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class DramaticViewModel : BaseFilterViewModel
    {
        #region private members

        private Dramatic _model;
        #endregion private members;

        #region .ctor

        public DramaticViewModel(Dramatic model)
        {
            _model = model;
            Init();
        }

        #endregion .ctor;

        #region properties

        public SliderViewModel Amount { get; set; }
        public SliderViewModel Contrast { get; set; }
        public SliderViewModel LocalContrast { get; set; }
        public SliderViewModel Brightness { get; set; }
        public SliderViewModel Saturation { get; set; }
        #endregion properties

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion public methods

        #region private methods

        /// <summary>
        /// Each slider is built over the model's own parameter object, read from _model, so Init
        /// must run after the model field is assigned. The auto-properties raise no change
        /// notification if they are replaced later.
        /// </summary>
        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
            Contrast = new SliderViewModel(_model.Contrast);
            LocalContrast = new SliderViewModel(_model.LocalContrast);
            Brightness = new SliderViewModel(_model.Brightness);
            Saturation = new SliderViewModel(_model.Saturation);
        }
        #endregion private methods
    }
}
