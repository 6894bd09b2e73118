/*
 * Binding converter that turns double, int, float or decimal values into the default currency
 * code, a space and a grouped two-decimal amount.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using DaltaLio.Helpers.Constants;

namespace DaltaLio.Helpers.Amount
{
    public class AmountWithCurrencyConverter : IValueConverter
    {
        /// <summary>
        /// Unlike the helper methods, zero becomes "0.00" here, not "0". Any other type, including
        /// null and strings, is returned unchanged. Parameter and culture are not used, so
        /// formatting follows the thread's current culture.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string prefix = StringConstants.DEFAULT_CURRENCY + " ";
            string format = "{0:#,0.00}";

            if (value is double)
            {
                if (((double)value) == 0)
                {
                    return prefix + "0.00";
                }
                else
                    return prefix + String.Format(format, (double)value);
            }
            else if (value is int)
            {
                if (((int)value) == 0)
                {
                    return prefix + "0.00";
                }
                else
                    return prefix + String.Format(format, (int)value);
            }
            else if (value is float)
            {
                if (((float)value) == 0)
                {
                    return prefix + "0.00";
                }
                else
                    return prefix + String.Format(format, (float)value);
            }
            else if (value is decimal)
            {
                if (((decimal)value) == 0.0m)
                {
                    return prefix + "0.00";
                }
                else
                    return prefix + String.Format(format, (decimal)value);
            }
            else
                return value;
        }

        /// <summary>
        /// Returns the displayed value as is, so a two-way binding gets back the formatted text,
        /// not a number.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

    }

}
