/*
 * Binding converter that snaps a font size given in the parameter to whole device pixels at the
 * current display scale.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Infrastructure.Common.Converter
{
    public class PixelPerfectFontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Double.TryParse(parameter as string, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return parameter;
            }
            var scale = MonitorInfo.ScaleDpi;
            var coeff = 1 / scale;

            // For example, at scale 1.25 a size of 13 gives 16.25, which rounds to 16 device
            // pixels and is returned as 12.8.
            number = Math.Round(number * scale);
            number *= coeff;

            return number;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0.0;
        }
    }
}
