/*
 * Presents a colour filter as three sliders for saturation, vibrance and colour contrast. The
 * constructor stores the model and then calls Init, which wraps each matching model parameter in a
 * SliderViewModel. GetModel hands back that same model.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ColorFilterViewModel : BaseFilterViewModel
    {
        #region private members
        private ColorFilter _model;
        #endregion private members

        #region .ctor
        public ColorFilterViewModel(ColorFilter model)
        {
            _model = model;
            Init();
        }
        #endregion .ctor;

        #region properties
        public SliderViewModel Saturation { get; set; }
        public SliderViewModel Vibrance { get; set; }
        public SliderViewModel ColorContrast { get; set; }

        #endregion properties

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods

        #region private methods

        /// <summary>
        /// Runs once from the constructor. The properties are auto-properties that raise no change
        /// notification, so replacing the sliders later would not reach views already bound to the
        /// old ones.
        /// </summary>
        private void Init()
        {
            Saturation = new SliderViewModel(_model.Saturation);
            Vibrance = new SliderViewModel(_model.Vibrance);
            ColorContrast = new SliderViewModel(_model.ColorContrast);
        }
        #endregion private methods
    }
}
