/*
 * Supplies default date bounds for filters and converts date values into display text for
 * bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Returns midnight on day 1 of the current month.
        /// </summary>
        public static DateTime DefaultStartDateFilter()
        {
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }

        public static DateTime DefaultEndDateFilter()
        {
            // DaysInMonth gives the last day, for example 29 for a leap-year February; the result
            // is midnight at the start of that day, not its end.
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth((DateTime.Now.Year), (DateTime.Now.Month)));
        }
    }

    class DatetimeNullConverter : IValueConverter
    {
        /// <summary>
        /// Null, unparseable text and DateTime.MinValue (year 1, January 1) all show "--"; other
        /// dates use the "MMM d, yyyy" pattern with current-culture month names.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null) return "--";
                if (DateTime.TryParse(value.ToString(), out DateTime dateTime))
                {
                    if (dateTime.Day == 1 && dateTime.Month == 1 && dateTime.Year == 1)
                    {
                        return "--";
                    }
                    return dateTime.ToString("MMM d, yyyy");
                }

                else return "--";

            }
            catch (Exception ex)
            {
                var test = ex.Message;
                var test2 = ex.StackTrace;
                return "--";
            }

        }

        /// <summary>
        /// Returns the value unchanged, so the "--" placeholder is not turned back into a date.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
