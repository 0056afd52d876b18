/*
 * Presents a details enhancer filter as five sliders for small, medium and large details,
 * highlight protection and masking. The constructor builds them only when it receives a model
 * whose Effects collection is not empty. Otherwise all five stay null, while GetModel still
 * returns whatever model was passed, including null.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class DetailsEnhancerViewModel : BaseFilterViewModel
    {
        #region private members
        private DetailsEnhancer _model;
        #endregion private members

        #region .tor
        public DetailsEnhancerViewModel(DetailsEnhancer model)
        {
            _model = model;
            // Example: a model with Effects.Count == 0 is stored but gets no sliders, so a view
            // binding Masking sees null. The null check comes first, so Effects is never read on a
            // null model.
            if (model == null || model.Effects.Count == 0)
            {
                return;
            }
            Init();
        }
        #endregion .ctor;

        #region properties

        public SliderViewModel SmallDetails { get; set; }
        public SliderViewModel MediumDetails { get; set; }
        public SliderViewModel LargeDetails { get; set; }
        public SliderViewModel HighlightsProtection { get; set; }
        public SliderViewModel Masking { get; set; }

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
            SmallDetails = new SliderViewModel(_model.SmallDetails);
            MediumDetails = new SliderViewModel(_model.MediumDetails);
            LargeDetails = new SliderViewModel(_model.LargeDetails);
            HighlightsProtection = new SliderViewModel(_model.HighlightsProtection);
            Masking = new SliderViewModel(_model.Masking);
        }
        #endregion private methods
    }
}
