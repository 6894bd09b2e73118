/*
 * Checks display helpers in isolation: initials, file sizes, amounts with and without currency,
 * and the more-options menu builder. Each test passes sample values through one converter and
 * compares the text that comes back. The culture is pinned so that separators are predictable.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using Xunit;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;

namespace DaltaLio.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one; without it,
        /// "1,234.50" would depend on the machine's culture.
        /// </summary>
        public ConverterTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Calls the converter the way a binding would: the target is a string, there is no
        /// parameter, and the culture is invariant.
        /// </summary>
        static object Convert(Xamarin.Forms.IValueConverter converter, object value) =>
            converter.Convert(value, typeof(string), null, CultureInfo.InvariantCulture);

        [Fact]
        public void InitialsComeFromTheFirstAndLastNames()
        {
            var converter = new InitialsConverter();

            // The doubled space must not add an empty word; only the first and last of the three
            // names give letters.
            Assert.Equal("JD", Convert(converter, "Jane  Mary Doe"));
            Assert.Equal("S", Convert(converter, "Sam"));
            Assert.Equal("", Convert(converter, null));
        }

        [Fact]
        public void FileSizesCountFromKilobytesUpwards()
        {
            var converter = new FileSizeConverter();

            // The input counts kilobytes, so "1536" is 1536 / 1024 = 1.5 MB. Values below one,
            // unparsable text and null fall back to the bytes unit, each with its own number
            // format.
            Assert.Equal("512 KB", Convert(converter, "512"));
            Assert.Equal("1.5 MB", Convert(converter, "1536"));
            Assert.Equal("0.5 bytes", Convert(converter, "0.5"));
            Assert.Equal("0.0 bytes", Convert(converter, "not a number"));
            Assert.Equal("0 bytes", Convert(converter, null));
        }

        [Fact]
        public void AmountConvertersShowTwoDecimalsAndPassOtherValuesThrough()
        {
            Assert.Equal("1,234.50", Convert(new AmountConverter(), 1234.5m));
            Assert.Equal("0.00", Convert(new AmountConverter(), null));
            Assert.Equal("7.00", Convert(new AmountConverter(), 7));
            // A string that is not a number comes back unchanged rather than as "0.00".
            Assert.Equal("n/a", Convert(new AmountConverter(), "n/a"));
            // Only the end is checked because currency text comes before the amount.
            Assert.EndsWith(" 0.00", (string)Convert(new AmountWithCurrencyConverter(), 0d));
            Assert.EndsWith(" 99.90", (string)Convert(new AmountWithCurrencyConverter(), 99.9f));
        }

        [Fact]
        public void MoreOptionMenusKeepTheOrderAndTitleOfTheirKeys()
        {
            var menu = NavigationMenuHelper.MoreOptionsBuilder(new ObservableCollection<MoreOptionsKeyEnum>
            {
                MoreOptionsKeyEnum.COPY_TO_SALES_ORDER,
                MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER,
                MoreOptionsKeyEnum.DELETE
            });

            // Titles follow the order of the keys passed in, and CANCEL_DELIVERY_ORDER shows as
            // "Cancel DO".
            Assert.Equal(new[] { "Copy to Sales Order", "Cancel DO", "Delete" }, menu.Select(m => m.MenuTitle));
            Assert.Equal(MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER, menu[1].MenuKey);
            Assert.All(menu, m => Assert.NotNull(m.MenuImage));
        }
    }
}
