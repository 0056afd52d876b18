/*
 * Presents an HDR tone-layer filter as four sliders for highlights, shadows, whites and blacks.
 * Unlike HDRBasicViewModel, it derives directly from BaseFilterViewModel, so it brings no
 * white-balance controls. The constructor stores the model, and Init wraps each of its four tone
 * parameters in a slider before the view binds.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class HDRToneLayerViewModel : BaseFilterViewModel
    {
        #region private members
        private HDRToneLayer _model;
        #endregion private members

        #region .tor
        public HDRToneLayerViewModel(HDRToneLayer model)
        {
            _model = model;
            Init();
        }
        #endregion .ctor;

        #region properties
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
        /// <summary>
        /// Reads the model's parameters, so _model must be set first, as the constructor does.
        /// </summary>
        private void Init()
        {
            Highlights = new SliderViewModel (_model.Highlights);
            Shadows = new SliderViewModel (_model.Shadows);
            Whites = new SliderViewModel (_model.Whites);
            Blacks = new SliderViewModel (_model.Blacks);
        }
        #endregion private methods
    }
}
