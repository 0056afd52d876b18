/*
 * Presents a structure layer filter as four sliders: clarity amount, smart amount, micro amount
 * and micro softness. The constructor stores the model, and Init wraps each matching model
 * parameter in a SliderViewModel. GetModel returns that stored model.
 */
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.Filters
{
    public class StructureLayerViewModel : BaseFilterViewModel
    {
        #region private members

        private StructureLayer _model;

        #endregion prviate members;

        #region .ctor

        public StructureLayerViewModel(StructureLayer model)
        {
            _model = model;
            Init();
        }

        #endregion .ctor
        #region properties

        public SliderViewModel ClarityAmount { get; set; }        
        public SliderViewModel SmartAmount { get; set; }
        public SliderViewModel MicroAmount { get; set; }
        public SliderViewModel MicroSoftness { get; set; }
        #endregion properties

        #region public overriden methods

        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods

        #region private methods

        /// <summary>
        /// The properties are plain auto-properties that raise no change notification. They are
        /// therefore set once here, before the view binds to them, and not replaced later.
        /// </summary>
        private void Init()
        {
            ClarityAmount = new SliderViewModel(_model.ClarityAmount);
            SmartAmount = new SliderViewModel(_model.SmartAmount);
            MicroAmount = new SliderViewModel(_model.MicroAmount);
            MicroSoftness = new SliderViewModel(_model.MicroSoftness);
        }
        #endregion private methods
    }
}
