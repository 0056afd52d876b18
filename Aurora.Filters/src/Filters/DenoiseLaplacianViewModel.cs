/*
 * Ties a Laplacian denoise filter model to its panel without exposing any settings. The
 * constructor only stores the model, and GetModel returns it. The return type is written as
 * Models.FilterModel because that namespace is not imported here.
 */
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.Filters.Models.Filters;

namespace Aurora.Filters.ViewModels.Filters
{
    public class DenoiseLaplacianViewModel : BaseFilterViewModel
    {
        #region private members

        private DenoiseLaplacian _model;

        #endregion prviate members;
        #region .ctor

        public DenoiseLaplacianViewModel (DenoiseLaplacian model)
        {
            _model = model;
        }

        #endregion .ctor

        #region public overriden methods

        public override Models.FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods
    }
}
