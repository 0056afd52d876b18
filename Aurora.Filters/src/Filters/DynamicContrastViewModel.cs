/*
 * Presents a dynamic contrast filter as a single boost slider. The constructor stores the model,
 * and Init wraps its Boost parameter in a SliderViewModel. GetModel returns the stored model
 * instance.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class DynamicContrastViewModel : BaseFilterViewModel
    {
        #region private members

        private DynamicContrast _model;
        #endregion private members;

        #region .ctor

        public DynamicContrastViewModel(DynamicContrast model)
        {
            _model = model;
            Init();
        }

        #endregion .ctor;

        #region properties

        public SliderViewModel Boost { get; set; }

        #endregion properties

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion public methods

        #region private methods

        /// <summary>
        /// Reads _model, so it relies on the constructor assigning that field first.
        /// </summary>
        private void Init()
        {
            Boost = new SliderViewModel(_model.Boost);
        }
        #endregion private methods
    }
}
