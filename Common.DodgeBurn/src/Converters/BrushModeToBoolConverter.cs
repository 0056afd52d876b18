/*
 * Binds a BrushModeEnum value to a toggle: Convert gives true when the value equals the mode
 * passed as parameter; ConvertBack returns that parameter for true and null for false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MiplWrapper;

namespace Common.DodgeBurn.Converters
{
    public class BrushModeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (BrushModeEnum)parameter == (BrushModeEnum)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? parameter : null;
        }
    }
}
