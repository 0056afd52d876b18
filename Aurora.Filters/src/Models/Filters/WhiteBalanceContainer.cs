/*
 * A filter that holds a white balance: temperature and tint, which the colour picker can also
 * set from a point of the image. The picker is on while the picker module is shown. Turning it on
 * tells the picker which filter it serves and shows the picker module; turning it off goes back to
 * the editing module.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public abstract class WhiteBalanceContainer : FilterModel
    {
        protected WhiteBalanceContainer(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public EffectModel Temperature => GetEffect("Temperature");
        public EffectModel Tint => GetEffect("Tint");

        public bool IsPickerMode => NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.PickerModule;

        public void ToggleShowPicker()
        {
            ToggleModule(NavigationToViewEnum.PickerModule,
                () => EventContainer.EventInstance.EventAggregator.GetEvent<PickerFilterChanged>().Publish(GetDTO()),
                NavigationToViewEnum.Edit);
        }
    }
}
