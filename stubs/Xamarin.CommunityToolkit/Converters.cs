// Stand-in for Xamarin.CommunityToolkit's converters: null/empty tests on values and lists, bool
// inversion, equality with the parameter and byte[] to ImageSource. Each converter can also be
// used inline as a markup extension, e.g. {xct:InvertedBoolConverter}.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Converters
{
    public abstract class MarkupConverter : IValueConverter, IMarkupExtension<IValueConverter>
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} converts one way only.");
        }

        public IValueConverter ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    public class IsNotNullOrEmptyConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
        }
    }

    public class IsNullOrEmptyConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string text ? string.IsNullOrWhiteSpace(text) : value == null;
        }
    }

    public class ListIsNotNullOrEmptyConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable list && list.GetEnumerator().MoveNext();
        }
    }

    public class ListIsNullOrEmptyConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is IEnumerable list && list.GetEnumerator().MoveNext());
        }
    }

    public class InvertedBoolConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag ? !flag : throw new ArgumentException("Value is not a bool.", nameof(value));
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }

    public class EqualConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Besides Equals, this stub also counts two values as equal when their
            // invariant-culture strings match, so a bound 1 equals the XAML parameter "1". The
            // toolkit's converter relies on Equals alone.
            return Equals(value, parameter)
                || (value != null && parameter != null
                    && string.Equals(System.Convert.ToString(value, CultureInfo.InvariantCulture),
                        System.Convert.ToString(parameter, CultureInfo.InvariantCulture)));
        }
    }

    public class ByteArrayToImageSourceConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            if (!(value is byte[] bytes))
            {
                throw new ArgumentException("Value is not a byte[].", nameof(value));
            }
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }
    }
}
