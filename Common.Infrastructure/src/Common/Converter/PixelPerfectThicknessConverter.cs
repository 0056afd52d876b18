/*
 * Binding converter that scales a Thickness written in the converter parameter, such as "1,2,1,2",
 * by the same display-scale coefficient as PixelPerfectDoubleConverter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Infrastructure.Common.Converter
{
    public class PixelPerfectThicknessConverter : IValueConverter
    {
        private static readonly ThicknessConverter ThicknessConverter;

        static PixelPerfectThicknessConverter()
        {
            ThicknessConverter = new ThicknessConverter();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null)
            {
                return value;
            }

            // The invariant culture fixes how the string is parsed, whatever the UI culture. The
            // unboxed Thickness is a local copy, so the edits below change only the returned
            // value.
            var defaultThickness = (Thickness)ThicknessConverter.ConvertFromString(
                null,
                CultureInfo.InvariantCulture,
                (string)parameter
            );

            var scale = MonitorInfo.ScaleDpi;
            // A zero scale would divide by zero in the coefficient, so the bound value is passed
            // through unchanged.
            if (scale == 0.0)
                return value;
            var coeff = Math.Round(scale + .25) / scale;

            defaultThickness.Left *= coeff;
            defaultThickness.Top *= coeff;
            defaultThickness.Right *= coeff;
            defaultThickness.Bottom *= coeff;

            return defaultThickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0.0;
        }
    }
}
