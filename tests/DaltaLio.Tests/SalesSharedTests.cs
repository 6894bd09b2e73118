/*
 * Tests the parts that every sales document form shares. These are the customer picker and the
 * contact, address and currency it fills in, changing the customer after confirming, editing an
 * item line with the server's tax codes, and copying lines from a quotation. Each test starts from
 * a create page reached through a Sales tile.
 */
using DaltaLio.Views.Sales;
using DaltaLio.Views.Sales.Quotation.Create;
using DaltaLio.Views.Sales.Quotation.Submission;
using DaltaLio.Views.Sales.SalesItems;
using DaltaLio.Views.Sales.SalesOrder.Create;
using Xunit;

namespace DaltaLio.Tests
{
    /// <summary>
    /// The pieces every sales document's form shares: the customer, its lookups, the item lines.
    /// </summary>
    public class SalesSharedTests : SalesFlow
    {
        [Fact]
        public void PickingACustomerFillsItsContactAddressAndCurrency()
        {
            OpenSales("ic_sales_so_2x.png");
            Assert.True(Phone.Tap("CREATE_SO"));
            Expect<CreateSalesOrderPage>();

            PickCustomer("Straits Office Supplies Pte Ltd", "Tan Mei Ling");
            See("10 Anson Road");
            See("buy@straits.example");
            See("SGD");
            // The document currency can be changed away from the one the customer filled in.
            Choose("Doc. Currency", "USD");
            See("USD");

            // Queued for the confirmation that changing the customer asks for; tapping the current
            // customer's name reopens the list.
            Phone.Answers.Enqueue("OK");
            Assert.True(Phone.Tap("Straits Office Supplies Pte Ltd"));
            Expect<CustomerListPage>();
            Assert.True(Phone.Type("Search Customer", "Borneo"));
            Row("Borneo Retail Sdn Bhd");
            // The new customer's contact, address and email replace the old ones.
            See("Nur Aisyah");
            See("88 Jalan Padungan");
            See("orders@borneoretail.example");
        }

        [Fact]
        public void EditingALineUsesTheServersTaxCodes()
        {
            OpenSales("ic_sales_quotation_2x.png");
            Assert.True(Phone.Tap("CREATE_QUO"));
            Expect<CreateQuotationPage>();
            PickCustomer("Straits Office Supplies Pte Ltd", "Tan Mei Ling");
            Assert.True(Phone.Tap("Create New Item"));
            AddItems(("A100", 2));
            // Two A100 at 800.00 puts the unit price at 400.00 for this customer.
            See("SGD 800.00");

            Assert.True(Phone.Tap("btn_edit.png"));
            Expect<CreateQuotationItemPage>();
            // After this edit the line comes to 2,000.00 (5 × 400.00), so SST6 at 6% gives the
            // 120.00 tax and a total of 2,120.00.
            Assert.True(Phone.Type("1", "5"));
            Choose("Tax Code", "SST6 - 6.00%");
            See("120.00");
            Assert.True(Phone.Tap("Save"));
            Expect<CreateQuotationPage>();
            See("Tax Amount: 120.00");
            See("SGD 2,120.00");
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap("Submit"));
            Expect<QuotationDetailsPage>();
            See("Pending");
            // The submitted quotation keeps the edited total.
            See("SGD 2,120.00");
        }

        [Fact]
        public void CopyingLinesFromAQuotation()
        {
            OpenSales("ic_sales_so_2x.png");
            Assert.True(Phone.Tap("CREATE_SO"));
            Expect<CreateSalesOrderPage>();
            PickCustomer("Acme Trading Sdn Bhd", "Lee Wei");

            // The copy is started from the more-options menu, and the picker that opens lets
            // several quotations be chosen.
            Option("Copy from Quotation");
            Expect<MultipleSelectSalesModulePage>();
            Row("QUO#00064");
            Assert.True(Phone.Tap("OK"));
            // After OK, the item list opens so that the quotation's lines can be chosen; only B200
            // is added.
            Expect<SalesItemsListPage>();
            AddItems(("B200", 1));
            Expect<CreateSalesOrderPage>();
            // The form records which quotation the line came from.
            See("Quotation No.: QUO#00064");
            See("ST#B200");
        }
    }
}
