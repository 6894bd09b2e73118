/*
 * Drives the app's sales screens against the backend's seed data. Each test opens a sales screen
 * through OpenSales with a tile image name, waits for the expected page type, then looks for text
 * in the phone's screen description. Some expected figures are read from the server itself: Kpi
 * and Server query it with the token the app stored at sign-in. That way KPI percentages and last
 * sales prices match whatever documents other tests have already added. OpenKampar and TapColumn
 * hold the navigation that several tests repeat.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using DaltaLio.CustomRenderer.Charts;
using DaltaLio.Host;
using DaltaLio.Models.Common;
using DaltaLio.Views.Sales.CustomerAging;
using DaltaLio.Views.Sales.Invoice.Submission;
using DaltaLio.Views.Sales.KPI;
using DaltaLio.Views.Sales.StockAlert;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace DaltaLio.Tests
{
    /// <summary>
    /// Customer aging, the sales KPI and the stock alerts, over the seed's invoices, items and stock.
    /// </summary>
    public class AgingKpiStockTests : SalesFlow
    {
        /// <summary>
        /// Image file names that OpenSales is given to pick the customer aging and stock alert
        /// entries.
        /// </summary>
        const string Aging = "ic_sales_aging_2x.png";
        const string Stock = "ic_sales_alert_2x.png";

        /// <summary>
        /// Formats the month a given number of days back with the invariant culture. The aging
        /// screens label their months the same way, so the expected text does not depend on the
        /// test machine's language.
        /// </summary>
        static string Month(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("MMM yyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Shared path into one customer's aging breakdown. The aging list must be showing before
        /// its row can be chosen.
        /// </summary>
        void OpenKampar()
        {
            OpenSales(Aging);
            Expect<CustomerAgingPage>();
            Row("Kampar Tiles Sdn Bhd");
            Expect<CustomerAgingDetailPage>();
        }

        [Fact]
        public void CustomerAgingList()
        {
            OpenSales(Aging);
            Expect<CustomerAgingPage>();
            See("Kampar Tiles Sdn Bhd");
            See("MYR 1,000.00");
        }

        [Fact]
        public void OneCustomersAgingByMonth()
        {
            OpenKampar();
            // The customer's total is the sum of the two monthly figures checked below: 1,000.00
            // from seventy days ago plus 484.00 from ten days ago makes 1,484.00.
            See("MYR 1,484.00");
            See(Month(70));
            See("1,000.00");
            See(Month(10));
            See("484.00");
        }

        [Fact]
        public void AMonthsOutstandingInvoices()
        {
            OpenKampar();
            // Tapping the older month's label opens that month's invoices. Invoice 9004 is then
            // opened to reach its line details.
            Assert.True(Phone.Tap(Month(70)));
            Expect<CustomerDetailByMonth>();
            See("9004");

            Assert.True(Phone.Tap("9004"));
            Expect<InvoiceDetailsPage>();
            See("ST#D400");
            See("MYR 1,045.00");
        }

        [Fact]
        public void SalesKpiBySalesperson()
        {
            OpenSales("ic_sales_kpi_2x.png");
            Expect<KpiPage>();
            // The figure for all salespeople is asked of the server first, so the expected
            // percentage follows what the server computes now.
            var all = Kpi("0");
            // The dashboard loads after the page appears, so the test waits for the percentage
            // instead of reading the screen once.
            Assert.True(Phone.WaitFor(() => Phone.Describe().Contains(all + "%")), all + "\n" + Phone.Describe());

            Choose("All", "Jordan Blake");
            See("Jordan Blake");
            See(Kpi("2") + "%");
            // Both charts show the salesperson's own top entries, a zero figure as an empty bar.
            var topItem = Server("/kpi/dashboard?salesPerson=2")["TopItems"]["name"].ToString();
            // The description text after the chart heading lists the chart's labels, each indented
            // by two spaces and ending in a newline. Splitting on the heading keeps a match from
            // the other chart from passing.
            Assert.True(Phone.WaitFor(() => Phone.Describe().Split("Top 5 Best Selling Items")[1].Contains("  " + topItem + "\n")), Phone.Describe());
        }

        [Fact]
        public void AKpiChartDrawsWithNoFiguresAndWithAnIntervalOfAnyUnit()
        {
            Start();
            // Building views needs the phone started and must run on its main thread.
            MainThread.Invoke(() =>
            {
                // A chart with no data must draw no BoxView of the height this test looks for.
                Assert.DoesNotContain(new BarChartView { ChartSource = new ChartModel() }.FindByName<Grid>("chartGrid").Children.OfType<BoxView>(),
                    b => b.HeightRequest == 8);
                foreach (var interval in new[] { 3, 12 })
                {
                    var source = new ChartModel { Interval = interval };
                    // The single entry's value equals the interval, so the bar should reach
                    // exactly the first tick past zero for both the 3 and the 12 case.
                    source.AddData(new ChartDataModel(interval, "One interval"));
                    var bar = new BarChartView { ChartSource = source }.FindByName<Grid>("chartGrid").Children.OfType<BoxView>().Single(b => b.HeightRequest == 8);
                    // One interval runs from the 0 tick to the next one, five columns on.
                    Assert.Equal(5, Grid.GetColumnSpan(bar));
                }
            });
        }

        /// <summary>
        /// The year-to-date sales percentage the server computes for the salesperson.
        /// </summary>
        string Kpi(string salesPerson) =>
            Server("/kpi/dashboard?salesPerson=" + salesPerson)["YTDSales"]["salesPercentage"].GetValue<decimal>().ToString(CultureInfo.CurrentCulture);

        /// <summary>
        /// What the server answers the signed-in person (other tests' documents change the computed figures).
        /// </summary>
        JsonNode Server(string path)
        {
            var http = new HttpClient();
            // Sends the token the app saved under oauth_token, so the server answers as the person
            // signed in on the phone.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SecureStorage.GetAsync("oauth_token").Result);
            // Both calls block on Result. Only the data member of the response is returned, and
            // callers index into it.
            return JsonNode.Parse(http.GetStringAsync(ServerUrl + path).Result)["data"];
        }

        [Fact]
        public void LowStockAlerts()
        {
            OpenSales(Stock);
            Expect<StockAlertPage>();
            See("ST#B200");
            See("Minimum Stock Level: 5");
            // ST#D400 must be left out, which shows the page lists only the items the server
            // counts as low.
            Assert.DoesNotContain("ST#D400", Phone.Describe());
        }

        [Fact]
        public void AStockItem()
        {
            OpenSales(Stock);
            Row("ST#B200");
            Expect<StockAlertDetailsPage>();
            See("LiftCo");
            See("WHWH01");
            // The expected price is formatted with two decimals and group separators in the
            // invariant culture, to match how the details page shows it.
            See(Server("/sales/items/stockalert/B200")["LastSalesPrice"].GetValue<decimal>().ToString("N2", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void InStockAndCommittedBreakdown()
        {
            OpenSales(Stock);
            Row("ST#C300");
            Expect<StockAlertDetailsPage>();

            // The in-stock column opens one page and the committed column another. Going back
            // between them checks that the details page is still there to tap again.
            TapColumn(1);
            Expect<InStockDetailsPage>();
            See("WHWH01");
            See("Total in Stock:");
            Phone.Back();
            Expect<StockAlertDetailsPage>();
            TapColumn(2);
            Expect<CommittedStockDetailsPage>();
            See("WHWH01");
        }

        /// <summary>
        /// Taps a column of the first warehouse row (1 in stock, 2 committed).
        /// </summary>
        void TapColumn(int column)
        {
            MainThread.Invoke(() =>
            {
                // Only the first warehouse cell is used. Its content is cast to Grid, so a cell
                // laid out in anything else would throw here.
                var cell = Phone.Views().OfType<DaltaLio.ListItems.Sales.StockAlert.StockItemCell>().First();
                var label = ((Grid)cell.Content).Children.OfType<Label>().First(l => Grid.GetColumn(l) == column);
                // Fires the label's first tap recognizer directly, since the Host taps views by
                // their text and these labels hold figures.
                label.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(label);
            });
        }
    }
}
