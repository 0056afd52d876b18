/*
 * Presents a dehaze filter as a single amount slider. The constructor stores the model, and Init
 * wraps its Amount parameter in a SliderViewModel for the panel to bind to. GetModel returns the
 * stored model.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.Filters
{
    public class DehazeViewModel : BaseFilterViewModel
    {
        #region private members
        private Dehaze _model;
        #endregion private members

        #region .tor
        public DehazeViewModel (Dehaze model)
        {
            _model = model;
            Init();
        }
        #endregion .ctor;

        #region properties
        public SliderViewModel Amount { get; set; }
        #endregion properties

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods

        #region private methods

        /// <summary>
        /// Runs once from the constructor, after _model is assigned, because it reads the model
        /// directly.
        /// </summary>
        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
        }
        #endregion private methods
    }
}
