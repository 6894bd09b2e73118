/*
 * Binding converter that shows two dashes for null or empty values and replaces every
 * case-sensitive NULL inside the text with two dashes, so NULL NULL becomes -- --. ConvertBack
 * returns its input unchanged.
 */
using System;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
	internal class NullConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var valueString = "--";

			if (value == null) valueString = "--";
			if (value != null) valueString = value.ToString();
			if (valueString.Contains("NULL"))
				valueString = valueString.ToString().Replace("NULL", "--");
			if (valueString == string.Empty)
				valueString = "--";

			return valueString;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
	}
}
