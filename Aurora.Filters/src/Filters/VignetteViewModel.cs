/*
 * Adapts a Vignette model for its panel by wrapping its five settings in sliders. The model is
 * stored before Init builds the sliders from it. GetModel returns the same instance.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class VignetteViewModel : BaseFilterViewModel
    {
        #region Fields
        private Vignette _model;
        #endregion

        #region Constructors
        public VignetteViewModel(Vignette model)
        {
            _model = model;
            Init();
        }
        #endregion

        #region ViewModels
        public SliderViewModel Amount{ get;set; }
        public SliderViewModel Size{ get;set; }
        public SliderViewModel Roundness{ get;set; }
        public SliderViewModel Feather{ get;set; }
        public SliderViewModel InnerBrightness{ get;set; }
        #endregion

        #region Methods
        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// Each slider is built from the model member of the same name.
        /// </summary>
        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
            Size = new SliderViewModel(_model.Size);
            Roundness = new SliderViewModel(_model.Roundness);
            Feather = new SliderViewModel(_model.Feather);
            InnerBrightness = new SliderViewModel(_model.InnerBrightness);
        }
        #endregion
    }
}
