/*
 * Turns a comma-separated value into a string of upper-cased first letters, one for each non-empty
 * part, so "ann,,bob" gives "AB"; a null or empty value gives "", and converting back throws
 * NotSupportedException.
 */
using System;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class InitialsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var retStr = "";

            var val = value?.ToString();
            if (!string.IsNullOrEmpty(val))
            {
                var sArray = val.Split(',');

                foreach (var item in sArray)
                {
                    // Empty parts from doubled or trailing commas are skipped; a part that starts
                    // with a space contributes that space.
                    if (string.IsNullOrEmpty(item))
                        continue;

                    retStr = retStr + item.Substring(0, 1).ToUpper();
                }
            }

            return retStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
