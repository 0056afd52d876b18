/*
 * The dodge and burn filter: its amount, and painting. Painting is on while the dodge and burn
 * module is shown. Turning it on tells the brush which layer and filter it paints on and shows that
 * module; turning it off goes back to the module shown before. The brush paints the mask of the
 * black layer inside the filter's black-and-white sub-filter.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class DodgeBurn : FilterModel
    {
        public DodgeBurn(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public EffectModel Amount => GetEffect("Amount");

        public bool IsDodgeBurnMode => NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DodgeBurn;

        public void TogglePainting()
        {
            ToggleModule(NavigationToViewEnum.DodgeBurn, () =>
                EventContainer.EventInstance.EventAggregator.GetEvent<DodgeBurnLayerFilterChanged>()
                    .Publish(new DodgeBurnLayerFilterChangedParameters(_document?.LayersService?.GetCurrentLayer(), GetDTO())));
        }

        public IFilterDTO GetBrushFilter()
        {
            return _document?.LayersService?.GetFilterDodgeBurn(GetDTO());
        }
    }
}
