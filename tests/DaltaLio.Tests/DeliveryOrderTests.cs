/*
 * Drives the delivery order screens end to end, along the same path as the credit note tests. It
 * covers creation with two lines, draft edits, duplication and the monthly submission list. It
 * also covers the link to a sales order and the copy to a sales invoice, as well as deletion,
 * cancellation and approval. Seeded documents come from NewDoc, a direct POST or an approved sales
 * order, and results are read back from the /deliveries API.
 */
using System;
using System.Linq;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.DeliveryOrder;
using DaltaLio.Views.Sales.DeliveryOrder.Approval;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.DeliveryOrder.Submission;
using DaltaLio.Views.Sales.Invoice.Create;
using Xunit;

namespace DaltaLio.Tests
{
    public class DeliveryOrderTests : SalesDocumentTest
    {
        /// <summary>
        /// Image of the home tile that OpenSales taps to reach the delivery order pages.
        /// </summary>
        const string Tile = "ic_sales_do_2x.png";

        [Fact]
        public void ADeliveryOrderIsCreatedWithItsLinesAndSubmitted()
        {
            OpenSales(Tile, "sam", "sam123");
            Tap("Create DO");
            Expect<CreateDeliveryOrderPage>();
            PickCustomer("Acme Trading Sdn Bhd", "Lee Wei");
            Tap("Create New Item");
            // Two lines are added, so the stored document must have two DocItems and the total
            // shown covers both.
            AddItems(("A100", 2), ("B200", 3));
            Tap("Submit");

            Expect<DeliveryOrderDetailsPage>();
            var doc = Api("sam", "GET", "/deliveries")["results"][0];
            Assert.Equal("P", doc["Status"].ToString());
            Assert.Equal(2, doc["DocItems"].AsArray().Count);
            See(doc["DocumentNo"].ToString());
            // The total is checked as the screen formats it, with the currency code and two
            // decimals.
            See("MYR 4,444.00");
            See("Standing desk 140cm");
            Phone.Back();
            Expect<DeliveryOrderOptionPage>();
        }

        [Fact]
        public void ADraftIsEditedAndSavedWithTheNewQuantity()
        {
            var draft = NewDoc("sam", "/deliveries", true, ("A100", 2));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<DeliveryOrderModel>(draft);
            Option("Edit");
            Expect<CreateDeliveryOrderPage>();
            Tap("btn_edit.png");
            Expect<CreateDeliveryOrderItemPage>();
            // The quantity of 2 is replaced with 5; the details page must show "DO Qty: 5" before
            // the server copy is checked.
            Assert.True(Phone.Type("1", "5"));
            Tap("Save");
            Tap("Save as Draft");

            Expect<DeliveryOrderDetailsPage>();
            See("DO Qty: 5");
            var saved = Api("sam", "GET", "/deliveries/" + draft["Id"]);
            Assert.Equal("X", saved["Status"].ToString());
            Assert.Equal(5m, (decimal)saved["DocItems"][0]["Qty"]);
        }

        [Fact]
        public void DuplicatingADeliveryOrderSavesACopyAsANewDraft()
        {
            var doc = NewDoc("sam", "/deliveries", false, ("B200", 1), ("C300", 4));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<DeliveryOrderModel>(doc);
            Option("Duplicate");
            Expect<CreateDeliveryOrderPage>();
            Phone.Answers.Enqueue("Cancel");
            Tap("Save as Draft");

            Expect<DeliveryOrderDetailsPage>();
            var copy = Api("sam", "GET", "/deliveries")["results"][0];
            Assert.NotEqual(doc["Id"].ToString(), copy["Id"].ToString());
            Assert.Equal("X", copy["Status"].ToString());
            // Lines are compared as "code:quantity" pairs in order, so the copy must keep both
            // lines, their order and their quantities; the decimal is cast to int so that a stored
            // 4.0 reads as 4.
            Assert.Equal(new[] { "B200:1", "C300:4" }, copy["DocItems"].AsArray().Select(l => l["ItemCode"] + ":" + (int)(decimal)l["Qty"]));
        }

        [Fact]
        public void MyDeliveryOrdersAreListedByMonth()
        {
            // Posted with a fixed date and customer, so the March 2024 group exists and the row
            // shows the customer code.
            var doc = Api("sam", "POST", "/deliveries", "{\"CardCode\":\"C0002\",\"DocDate\":\"2024-03-05\",\"DocItems\":[{\"ItemCode\":\"D400\",\"Qty\":1}]}");
            OpenSales(Tile, "sam", "sam123");
            Tap("My Submission");
            Expect<DeliveryOrderSubmissionMonthPage>();
            See("March 2024");
            // Fully qualified because this file does not import the sales order model namespace.
            TapRow<Models.Sales.SalesOrder.SalesOrderMonthModel>(m => m.Year == 2024 && m.Month == 3);

            Expect<DeliveryOrderSubmissionPage>();
            See(doc["DocumentNo"].ToString());
            See("C0002");
        }

        [Fact]
        public void DetailsShowTheLinesAndTheSalesOrderTheyDeliver()
        {
            // A sales order for 4 is decided by jordan first; the delivery below takes 3 of them
            // and refers to the order by its number in SONo.
            var order = NewDoc("sam", "/sales", false, ("A100", 4));
            Decide("jordan", "sales", order);
            var soNo = order["DocumentNo"].ToString();
            var doc = Api("sam", "POST", "/deliveries", "{\"CardCode\":\"C0001\",\"DocItems\":[{\"ItemCode\":\"A100\",\"Qty\":3,\"SONo\":\"" + soNo + "\"}]}");
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<DeliveryOrderModel>(doc);

            Expect<DeliveryOrderDetailsPage>();
            See("SO NO: " + soNo);
            // The line's item details must repeat the sales order number as well.
            Tap("Ergo office chair");
            Expect<DeliveryOrderItemDetailsPage>();
            See(soNo);
        }

        [Fact]
        public void SubmittingADraftSendsItForApproval()
        {
            var draft = NewDoc("sam", "/deliveries", true, ("A100", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<DeliveryOrderModel>(draft);
            Tap("Submit");

            See("Pending");
            Assert.Equal("P", Api("sam", "GET", "/deliveries/" + draft["Id"])["Status"].ToString());
        }

        [Fact]
        public void ADraftIsDeletedAndAnApprovedDeliveryOrderIsCancelled()
        {
            var draft = NewDoc("sam", "/deliveries", true, ("A100", 1));
            var approved = NewDoc("sam", "/deliveries", false, ("B200", 1));
            Decide("jordan", "deliveries", approved);
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<DeliveryOrderModel>(draft);
            Option("Delete");

            Expect<DeliveryOrderSubmissionPage>();
            // Exactly one logged dialog may mention deletion, and the deleted draft's number must
            // also be gone from the screen.
            Assert.Single(Asked, entry => entry.Contains("deleted", StringComparison.OrdinalIgnoreCase));
            Assert.DoesNotContain(Api("sam", "GET", "/deliveries")["results"].AsArray(), d => d["Id"].ToString() == draft["Id"].ToString());
            Assert.DoesNotContain(draft["DocumentNo"].ToString(), Phone.Describe());
            TapRow<DeliveryOrderModel>(d => d.Id == approved["Id"].ToString());
            // The cancellation flag is polled from the server until it turns true, since it may
            // not be set the moment the option returns.
            Option("Cancel DO");
            Assert.True(Phone.WaitFor(() => (bool)Api("sam", "GET", "/deliveries/" + approved["Id"])["IsPendingCancellation"]));
        }

        [Fact]
        public void AnApprovedDeliveryOrderIsCopiedToASalesInvoice()
        {
            var doc = NewDoc("sam", "/deliveries", false, ("C300", 2));
            // A decided delivery order is copied; the invoice form must open prefilled with its
            // line.
            Decide("jordan", "deliveries", doc);
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<DeliveryOrderModel>(doc);
            Option("Copy to Sales Invoice");
            Expect<CreateInvoicePage>();
            See("Monitor arm, dual");
            // Queued so that the dialog raised after Submit is answered with Cancel.
            Phone.Answers.Enqueue("Cancel");
            Tap("Submit");

            var invoice = Api("sam", "GET", "/invoices")["results"][0];
            Assert.Equal("P", invoice["Status"].ToString());
            // The new invoice's line carries the delivery order number in DONo, which links it
            // back.
            Assert.Equal(doc["DocumentNo"].ToString(), invoice["DocItems"][0]["DONo"].ToString());
        }

        [Fact]
        public void TheApproverApprovesOneDeliveryOrderAndRejectsAnother()
        {
            var first = NewDoc("sam", "/deliveries", false, ("A100", 1));
            var second = NewDoc("sam", "/deliveries", false, ("B200", 1));
            OpenSales(Tile, "jordan", "jordan123");
            Tap("My Approval");
            Expect<DeliveryOrderApprovalPage>();
            Phone.Answers.Enqueue("Not needed");
            // The reject icon acts on second, the newer document, as the statuses below show; the
            // queued text becomes its remark.
            Tap("act_reject.png");
            TapRow<DeliveryOrderApprovalModel>(a => a.OrderDetails.Id == first["Id"].ToString());
            Assert.True(Phone.Type("0", "Fine"));
            Tap("APPROVE");

            Assert.Equal("A", Api("sam", "GET", "/deliveries/" + first["Id"])["Status"].ToString());
            Assert.Equal("D", Api("sam", "GET", "/deliveries/" + second["Id"])["Status"].ToString());
        }
    }
}
