/*
 * Formats numeric binding values as amount text with thousands grouping and two decimals, for use
 * as a Xamarin.Forms value converter. Convert checks the boxed value's exact type (double, int,
 * float or decimal). It turns null or a zero of those types into the literal "0.00" and formats
 * other numbers through one shared pattern. Values of any other type pass through unchanged, as
 * does everything given to ConvertBack.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace DaltaLio.Helpers.Amount
{
    public class AmountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The pattern groups digits in threes and keeps exactly two decimals, so under a
            // culture using comma and period 1234.5 becomes "1,234.50" and 7 becomes "7.00".
            // string.Format here takes its separators from the current culture.
            string locale_info = "{0:#,0.00}";

            if (value == null)
            {
                return "0.00";
            }
            else if (value is double)
            {
                if ((double)value == 0.0)
                {
                    return "0.00";
                }
                else
                {
                    return string.Format(locale_info, (double)value);
                }
            }
            else if (value is int)
            {
                if ((int)value == 0)
                {
                    return "0.00";
                }
                else
                {
                    return string.Format(locale_info, (int)value);
                }
            }
            else if (value is float)
            {
                if ((float)value == 0)
                {
                    return "0.00";
                }
                else
                {
                    return string.Format(locale_info, (float)value);
                }
            }
            else if (value is decimal)
            {
                if ((decimal)value == 0)
                {
                    return "0.00";
                }
                else
                {
                    return string.Format(locale_info, (decimal)value);
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
