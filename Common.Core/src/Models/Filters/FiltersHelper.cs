/*
 * Value conversions for filter effects. The colour picker reports a pixel's colour temperature
 * in kelvin, while the Temperature slider of a filter runs from -100 (cooler) to 100 (warmer)
 * around daylight at 6500 K, proportional to the change in reciprocal temperature.
 */
using System;

namespace Common.Core.Models.Filters
{
    public static class FiltersHelper
    {
        private const double DaylightTemperature = 6500;
        private const double ModelTemperatureRange = 100;

        /// <summary>
        /// Example: 6500 K gives 0, 13000 K gives 50, 3250 K and below give -100. A reading of 0 K
        /// or less means the picker found no temperature and gives 0.
        /// </summary>
        public static double ConvertTemperatureForPickerToModel(float temperature)
        {
            if (temperature <= 0)
            {
                return 0;
            }

            var value = ModelTemperatureRange * (1 - DaylightTemperature / temperature);
            return Math.Max(-ModelTemperatureRange, Math.Min(ModelTemperatureRange, value));
        }
    }
}
