/*
 * A WPF validation rule for an edge-size text box: null or empty input passes, text that isn't an
 * int fails, and integers above 15000 fail with no error content.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Common.Infrastructure.DataModels.Export.Validators
{
    public class MaxSizeValidationRule : ValidationRule
    {
        private const int MAX_EDGE_SIZE = 15000;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string stringValue = System.Convert.ToString(value);
            // Only the upper bound is checked, so 0 and negative integers pass; int.TryParse here
            // uses the current culture, not the cultureInfo argument.
            if (!string.IsNullOrEmpty(stringValue))
            {
                if (!int.TryParse(stringValue, out int intValue))
                {
                    return new ValidationResult(false, null);
                }

                if (intValue > MAX_EDGE_SIZE)
                {
                    return new ValidationResult(false, null);
                }
            }

            return ValidationResult.ValidResult;
        }
    }
}
