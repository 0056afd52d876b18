/*
 * Presents a cross-processing filter as a drop-down of effect types and an amount slider. The
 * constructor stores the model and then builds both controls from its parameters, so they exist
 * before any binding reads them. GetModel returns that same model instance.
 */
using System.Collections.Generic;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class CrossProcessingViewModel : BaseFilterViewModel
    {
        #region private members
        private CrossProcessing _model;
        #endregion private members

        #region .tor
        public CrossProcessingViewModel(CrossProcessing model)
        {
            _model = model;
            Init();
        }

        #endregion .ctor;
        #region properties

        public ComboboxViewModel EffectType { get; set; }
        public SliderViewModel Amount { get; set; }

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
            // The `as` cast yields null instead of throwing when the expanded data for the
            // "EffectType" key is not a List<string>.
            List<string> types = GetExpandedEffectData("EffectType") as List<string>;

            EffectType = new ComboboxViewModel(_model.EffectType, types);
            Amount = new SliderViewModel(_model.Amount);
        }

        #endregion private methods
    }
}
