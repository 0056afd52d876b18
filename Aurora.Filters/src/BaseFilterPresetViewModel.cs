/*
 * Base of the view model of a filter whose model is handed to the constructor by the derived
 * class, such as a white-balance filter; the model is kept for the derived class and is what
 * GetModel returns unless the derived class says otherwise.
 */
using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels
{
    public abstract class BaseFilterPresetViewModel : BaseFilterViewModel
    {
        protected readonly FilterModel _filterPresetModel;

        protected BaseFilterPresetViewModel(FilterModel model)
        {
            _filterPresetModel = model;
        }

        public override FilterModel GetModel()
        {
            return _filterPresetModel;
        }
    }
}
