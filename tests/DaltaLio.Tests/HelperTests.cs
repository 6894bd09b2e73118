/*
 * Unit tests that pin down shared helpers: amount formatting with and without a currency prefix,
 * the default date filter, the SQL text built from paging, grouping, sorting and where filters,
 * and which properties differ between two quotation versions. xUnit runs the constructor before
 * each test, and it switches the current culture to invariant so the expected separators and
 * decimal points don't depend on the machine's locale.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.Helpers.Query;
using DaltaLio.Helpers.Sales;
using Xunit;

namespace DaltaLio.Tests
{
    public class HelperTests
    {
        public HelperTests()
        {
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        }

        [Fact]
        public void AmountsKeepTwoDecimalsAndTheirCurrencyButZeroIsBare()
        {
            Assert.Equal("MYR 1,234.50", 1234.5m.FormatAmountWithCurrency(true, "MYR"));
            Assert.Equal("1,234.50", 1234.5m.FormatAmountWithCurrency(false));
            // Zero is expected with no decimals, while 5 keeps ".00"; the currency prefix stays in
            // both cases.
            Assert.Equal("MYR 0", 0m.FormatAmountWithCurrency(true, "MYR"));
            Assert.Equal("0", AmountHelpers.FormatAmountWithCurrency(0, false));
            Assert.Equal("USD 5.00", AmountHelpers.FormatAmountWithCurrency(5, true, "USD"));
        }

        [Fact]
        public void TheDefaultDateFilterCoversTheWholeCurrentMonth()
        {
            var start = DateTimeHelper.DefaultStartDateFilter();
            var end = DateTimeHelper.DefaultEndDateFilter();

            Assert.Equal(1, start.Day);
            Assert.Equal(DateTime.Now.Month, start.Month);
            Assert.Equal(start.Month, end.Month);
            // One day after the end date is the 1st, so the end falls on the last day of the
            // month; only the date is checked, not its time of day.
            Assert.Equal(1, end.AddDays(1).Day);
        }

        [Fact]
        public void ALocalQueryGroupsItsRowsBeforeSortingAndPaging()
        {
            // The filters are added as sort, group, where, yet the expected SQL reads WHERE, GROUP
            // BY, ORDER BY, so the builder places each clause itself; the double space before
            // LIMIT is part of the expected text.
            var sql = new EntityQueryBuilder(new PageOptions(2, 10))
                .Add(QueryFilter.SortBy("CardName")).Add(QueryFilter.GroupBy("CardCode")).Add(QueryFilter.Where("CardType = 'C'"))
                .GetSqlQuery("Customer");

            Assert.Equal("SELECT * FROM Customer WHERE CardType = 'C' GROUP BY CardCode ORDER BY CardName  LIMIT 10 OFFSET 10; ", sql);
        }

        /// <summary>
        /// Sample version with a string, a value, a nullable, a date and a list property for the
        /// change comparison.
        /// </summary>
        class Version
        {
            public string Remarks { get; set; }
            public decimal Total { get; set; }
            public int? Quantity { get; set; }
            public DateTime DocDate { get; set; }
            public List<string> Lines { get; set; }
        }

        [Fact]
        public void QuotationVersionsDifferInTheirSimplePropertiesOnly()
        {
            var first = new Version { Remarks = "a", Total = 10m, Quantity = 1, DocDate = DateTime.Today, Lines = new List<string>() };
            var second = new Version { Remarks = "a", Total = 12m, Quantity = null, DocDate = DateTime.Today.AddDays(1), Lines = new List<string>() };

            // Total (10 vs 12) and Quantity (1 vs null) are reported in declaration order; DocDate
            // also differs and the two lists are separate instances, yet neither is listed. A null
            // second version gives an empty result.
            Assert.Equal(new[] { "Total", "Quantity" }, QuotationVersionHelper.GetChangedProperties<Version>(first, second));
            Assert.Empty(QuotationVersionHelper.GetChangedProperties<Version>(first, null));
        }
    }
}
