/*
 * Lets a check box, a toggle button or a combo box show a setting's numeric value: a value other
 * than 0 is checked and a checked control gives 1, unchecked 0; a combo box shows the item whose
 * index is the value rounded and gives that index back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Aurora.Filters.Views
{
    public class SettingValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (targetType == typeof(int))
            {
                return (int)Math.Round(number);
            }

            return number != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isChecked)
            {
                return isChecked ? 1.0 : 0.0;
            }

            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
