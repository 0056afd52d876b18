/*
 * Presents a quick denoise filter as three sliders for amount, smooth and boost. The constructor
 * stores the model and calls Init, which wraps each of those model parameters in a
 * SliderViewModel. GetModel returns the same model instance.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class QuickDenoiseViewModel : BaseFilterViewModel
    {
        #region private members
        private QuickDenoise _model;
        #endregion private members

        #region .ctor
        public QuickDenoiseViewModel(QuickDenoise model)
        {
            _model = model;
            Init();
        }
        #endregion .ctor;

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods

        #region properties

        public SliderViewModel Amount { get; set; }
        public SliderViewModel Smooth { get; set; }
        public SliderViewModel Boost { get; set; }

        #endregion properties

        #region private methods

        /// <summary>
        /// Reads _model without a null check, so constructing with a null model throws a
        /// NullReferenceException here.
        /// </summary>
        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
            Smooth = new SliderViewModel(_model.Smooth);
            Boost = new SliderViewModel(_model.Boost);
        }
        #endregion private methods
    }
}
