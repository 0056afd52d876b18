/*
 * Computes a grid row's maximum height from bound values: the first is the available size, and
 * every later value is subtracted from it. Example: 500, 120 and 80 give 300; no values give
 * infinity, and an infinite first value is returned unchanged.
 */
using System;
using System.Windows.Data;

namespace Common.PresetsList.Converters
{
    public class GridRowMaxHeightMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 1)
            {
                return double.PositiveInfinity;
            }

            // Each value must be a boxed double, or the cast throws.
            var maxSize = (double)values[0];
            if (values.Length == 1 || double.IsInfinity(maxSize))
            {
                return maxSize;
            }

            for (int i = 1; i < values.Length; i++)
            {
                maxSize -= (double)values[i];
            }

            return Math.Max(0d, maxSize);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new[] { value };
        }
    }
}
