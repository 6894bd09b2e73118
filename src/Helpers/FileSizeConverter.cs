/*
 * Formats a numeric string as a size for binding, stepping up from KB through MB and GB to TB by
 * factors of 1024.
 */
using System;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class FileSizeConverter : IValueConverter
    {
        private static readonly String[] SizeSuffixes = { "KB", "MB", "GB", "TB" };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-string values give "0 bytes", and text that fails to parse counts as 0.
            String strValue = value as string;
            
            double longVal = 0;
            int decimalPlaces = 1;
            if (strValue == null) return "0 bytes";
            {
                try
                {
                    longVal = double.Parse(strValue);
                }
                catch (Exception) { }
            }
            if (decimalPlaces < 0) { throw new ArgumentOutOfRangeException("decimalPlaces"); }
            if (longVal == 0 || longVal < 0) { return string.Format("{0:n" + decimalPlaces + "} bytes", 0); }
            // Values between 0 and 1 are shown with the "bytes" label, for example 0.5 gives "0.5
            // bytes".
            if(longVal < 1) { return string.Format("{0:0.##} {1}", longVal, "bytes"); }

            int i = 0;
            // The input is read as kilobytes: 500 gives "500 KB", and 1536 is divided once to 1.5,
            // giving "1.5 MB". The loop stops at TB, so larger values show more than 1024 TB.
            while (longVal >= 1024 && i < SizeSuffixes.Length - 1)
            {
                ++i;
                longVal /= 1024;
            }

            return string.Format("{0:0.##} {1}", longVal, SizeSuffixes[i]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
