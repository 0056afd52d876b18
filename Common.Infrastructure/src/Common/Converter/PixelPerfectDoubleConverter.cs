/*
 * Binding converter that scales a size given as the converter parameter for the current display
 * scale, ignoring the bound value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Infrastructure.Common.Converter
{
    public class PixelPerfectDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Double.TryParse(parameter as string, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double number))
            {
                return parameter;
            }

            var scale = MonitorInfo.ScaleDpi;
            // For example, scale 1.25 makes 1.5, which rounds to 2, so coeff is 1.6 and 10 becomes
            // 16; at scale 1.0, coeff is 1.
            var coeff = Math.Round(scale + .25) / scale;
            number *= coeff;

            return number;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0.0;
        }
    }
}
