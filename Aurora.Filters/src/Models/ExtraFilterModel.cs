/*
 * Serves the side panel of the lens-correction and transform controls. The panel is closed when
 * the current layer changes, a document is made or opened, or a tool module that works on the image
 * itself is shown (brush, masks, crop, clone, erase, dodge and burn, sun rays, picker); the panel's
 * controls are disabled in those modules and enabled again in any other. ChangeRotateAbility tells
 * the application whether the image may be turned: not while the current layer's lens correction
 * holds any changed setting, since the correction is made for the image as it lies.
 */
using System;
using System.Linq;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.Filters.Models
{
    public class ExtraFilterModel
    {
        #region Delegates
        public Action ExtraFilterClose;
        public Action<bool> ExtraFilterIsEnabledCahnged;
        #endregion

        private readonly IEventAggregator _eventAggregator;

        public ExtraFilterModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(layer => ExtraFilterClose?.Invoke(), ThreadOption.UIThread);
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => ExtraFilterClose?.Invoke(), ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        public void ChangeRotateAbility()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            var layer = document?.LayersService?.GetCurrentLayer();
            var lensCorrection = layer == null ? null : document.LayersService.GetLensCorrectionFilter(layer.ID);
            bool isRotateAbility = lensCorrection == null || !lensCorrection.Effects.Any(effect => effect.IsEffectChanged());

            _eventAggregator.GetEvent<RotateAbilityChangeEvent>().Publish(isRotateAbility);
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            bool isEnabled = !IsImageToolModule(module);
            ExtraFilterIsEnabledCahnged?.Invoke(isEnabled);
            if (!isEnabled)
            {
                ExtraFilterClose?.Invoke();
            }
        }

        private static bool IsImageToolModule(NavigationToViewEnum module)
        {
            switch (module)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
                case NavigationToViewEnum.LuminosityMask:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Clone:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.DodgeBurn:
                case NavigationToViewEnum.SunRays:
                case NavigationToViewEnum.Picker:
                    return true;
                default:
                    return false;
            }
        }
    }
}
