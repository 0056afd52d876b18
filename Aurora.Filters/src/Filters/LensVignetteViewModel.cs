/*
 * Links a lens-vignette filter to its panel without exposing any settings. The constructor only
 * stores the model, and GetModel returns that same instance unchanged.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.Filters
{
    public class LensVignetteViewModel : BaseFilterViewModel
    {
        #region private members

        private LensVignette _model;

        #endregion prviate members;

        #region .ctor

        public LensVignetteViewModel(LensVignette model)
        {
            _model = model;
        }

        #endregion .ctor

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods
    }
}
