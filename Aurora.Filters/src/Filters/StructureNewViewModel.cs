/*
 * Ties a structure filter model to its panel without exposing any settings of its own. The
 * constructor only stores the model, and nothing here reads it. GetModel, the only override,
 * returns that same instance.
 */
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Common.Localizer;

namespace Aurora.Filters.ViewModels.Filters
{
    public class StructureNewViewModel : BaseFilterViewModel
    {
        #region private members

        private StructureNew _model;

        #endregion prviate members;
        #region .ctor

        public StructureNewViewModel(StructureNew model)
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
