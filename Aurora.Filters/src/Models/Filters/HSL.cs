/*
 * Hue, saturation and luminance of eight colour ranges (red, orange, yellow, green, aqua, blue,
 * purple and magenta), 24 settings named ColorHue1..8, ColorSat1..8 and ColorLum1..8. One group of
 * eight is shown at a time, hue at first; the Set*Visible methods switch the shown group.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class HSL : FilterModel
    {
        private string _visibleGroup = "ColorHue";

        public HSL(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        public void SetHueVisible()
        {
            SetVisibleGroup("ColorHue");
        }

        public void SetSaturationVisible()
        {
            SetVisibleGroup("ColorSat");
        }

        public void SetLuminanceVisible()
        {
            SetVisibleGroup("ColorLum");
        }

        public override List<EffectModel> GetVisibleEffects()
        {
            return base.GetVisibleEffects().Where(effect => effect.ParamName.StartsWith(_visibleGroup)).ToList();
        }

        private void SetVisibleGroup(string group)
        {
            if (_visibleGroup == group)
            {
                return;
            }

            _visibleGroup = group;
            RaiseVisibleEffectsChanged();
        }
    }
}
