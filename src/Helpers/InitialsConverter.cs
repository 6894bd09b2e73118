/*
 * Builds display initials from a name string: the first character of the first word and of the
 * last word.
 */
using System;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class InitialsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = value as string;
            string initials = string.Empty;
            if(str != null)
            {
                // Splits only on spaces and drops empty entries, so "alpha beta gamma" gives "ag",
                // one word gives one letter, and a null or blank string gives an empty string.
                string[] parts = str.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 0)
                    initials += parts[0].ToCharArray()[0];
                //second name's initial
                if (parts.Length > 1)
                    initials += parts[parts.Length - 1].ToCharArray()[0];
            }
            return initials;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
