/*
 * Exposes seven tone sliders for a basic HDR filter, on top of the white-balance controls
 * inherited from WhiteBalanceContainerViewModel. The model goes to the base constructor first. It
 * is then kept here under its specific type, so Init can wrap the exposure, contrast, smart tone,
 * highlight, shadow, white and black parameters in sliders.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class HDRBasicViewModel : WhiteBalanceContainerViewModel
    {
        #region private members
        private HDRBasic _model;
        #endregion private members

        #region .tor
        /// <summary>
        /// The base constructor runs before _model is assigned, so only the base class sees the
        /// model during that call.
        /// </summary>
        public HDRBasicViewModel(HDRBasic model) : base(model)
        {
            _model = model;
            Init();
        }
        #endregion .ctor;

        #region properties
        public SliderViewModel Exposure { get; set; }
        public SliderViewModel Contrast { get; set; }
        public SliderViewModel SmartTone { get; set; }
        public SliderViewModel Highlights { get; set; }
        public SliderViewModel Shadows { get; set; }
        public SliderViewModel Whites { get; set; }
        public SliderViewModel Blacks { get; set; }
        #endregion properties

        #region public overriden methods
        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion public methods

        #region private methods
        private void Init()
        {
            Exposure = new SliderViewModel(_model.Exposure);
            Contrast = new SliderViewModel(_model.Contrast);
            SmartTone = new SliderViewModel(_model.SmartTone);
            Highlights = new SliderViewModel(_model.Highlights);
            Shadows = new SliderViewModel(_model.Shadows);
            Whites = new SliderViewModel(_model.Whites);
            Blacks = new SliderViewModel(_model.Blacks);
        }
        #endregion private methods
    }
}
