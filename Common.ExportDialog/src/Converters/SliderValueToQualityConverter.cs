/*
 * Maps a quality value between 20 and 100 linearly onto a range from 0 to 100, and back again.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.ExportDialog.Converters
{
    public class SliderValueToQualityConverter : IValueConverter
    {
        double _minQualityValue = 20;
        double _maxQualityValue = 100;

        double _minInputValue;
        double _maxInputValue = 100;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value of 60 gives (60 - 20) * 100 / 80 = 50, while 20 gives 0 and 100 gives 100;
            // values outside 20 to 100 are extrapolated, not clamped.
            return map((double)value,
                _minQualityValue, _maxQualityValue,
                _minInputValue, _maxInputValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The inverse mapping: 50 gives 50 * 80 / 100 + 20 = 60.
            return map((double)value,
                _minInputValue, _maxInputValue,
                _minQualityValue, _maxQualityValue);
        }

        double map(double value, double in_min, double in_max, double out_min, double out_max)
        {
            return (value - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
        }
    }
}
