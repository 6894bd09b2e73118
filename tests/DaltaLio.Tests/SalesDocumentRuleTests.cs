/*
 * Tests how the sales forms, the confirmations and the server's refusals behave, using the phone
 * host against the running backend. Each `Api` call logs the user in again and returns the
 * envelope's data. Server-side counts and statuses are read before and after the UI steps to show
 * whether anything was sent or changed. Alerts are found by reading the phone log from a position
 * noted at the start of the step.
 */
using System.Linq;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.Invoice.Submission;
using DaltaLio.Views.Sales.PurchaseRequisition.Create;
using Xunit;

namespace DaltaLio.Tests
{
    /// <summary>
    /// The rules the sales document jobs rest on: what the forms refuse before sending, the
    /// confirmations, and the server's refusals as the app shows them.
    /// </summary>
    public class SalesDocumentRuleTests : SalesDocumentTest
    {
        /// <summary>
        /// Reads "recordCount" from a listing's data; comparing the value before and after a step
        /// shows whether that step created a document.
        /// </summary>
        int Count(string user, string path) => (int)Api(user, "GET", path)["recordCount"];

        [Fact]
        public void FormsMissingACustomerOrItemsSayWhatIsMissingAndSendNothing()
        {
            var deliveries = Count("sam", "/deliveries");
            var invoices = Count("sam", "/invoices");
            var requisitions = Count("sam", "/purchases/submissions");
            // The log position noted here lets `Skip(seen)` ignore every entry from before this
            // test.
            var seen = Host.PhoneHost.Log.Count;
            OpenSales("ic_sales_do_2x.png", "sam", "sam123");
            Tap("Create DO");
            PickCustomer("Acme Trading Sdn Bhd", "Lee Wei");
            // The delivery order has a customer but no item lines, so Submit must be refused with
            // the item message.
            Tap("Submit");
            // Still being on the create page shows the submit was refused.
            Expect<CreateDeliveryOrderPage>();
            // Backs out to the page showing the Sales tiles, which the next `Phone.Tap` needs.
            Phone.Back();
            Phone.Back();
            Phone.Back();
            Assert.True(Phone.Tap("ic_sales_invoice_2x.png"));
            Phone.Settle();
            Tap("Create Invoice");
            // The invoice has neither customer nor items; the expected alert is the customer
            // message, so that check comes first.
            Tap("Save as Draft");
            Expect<CreateInvoicePage>();
            Phone.Back();
            Phone.Back();
            Assert.True(Phone.Tap("ic_sales_pr_2x.png"));
            Phone.Settle();
            Tap("Create PR");
            Tap("Submit");
            Expect<CreatePurchaseRequisitionPage>();

            // Each log entry reads "alert Error: <message> -> …"; the Substring removes the prefix
            // and the Split keeps the text before " -> ". The three messages must appear in the
            // order the forms were tried: delivery order, invoice, requisition.
            var alerts = Host.PhoneHost.Log.Skip(seen).Where(e => e.StartsWith("alert")).ToList();
            Assert.Equal(new[] { "Please select an item to continue.", "Please select a Customer", "Please select an item to continue." },
                alerts.Select(e => e.Substring("alert Error: ".Length).Split(" -> ")[0]));
            // Unchanged counts prove that none of the refused forms reached the server.
            Assert.Equal(deliveries, Count("sam", "/deliveries"));
            Assert.Equal(invoices, Count("sam", "/invoices"));
            Assert.Equal(requisitions, Count("sam", "/purchases/submissions"));
        }

        [Fact]
        public void DeletingAsksFirstAndCancellingKeepsTheDraft()
        {
            // The draft is created through the backend rather than the UI, so the test starts
            // directly at the details page.
            var draft = NewDoc("sam", "/invoices", true, ("A100", 1));
            OpenSales("ic_sales_invoice_2x.png", "sam", "sam123");
            OpenSubmitted<InvoiceModel>(draft);
            // The answer is queued before the tap, because the confirmation dialog consumes it
            // when it appears.
            Phone.Answers.Enqueue("CANCEL");
            Option("Delete");

            Expect<InvoiceDetailsPage>();
            // The document still exists on the server with status "X", so cancelling sent no
            // delete.
            Assert.Equal("X", Api("sam", "GET", "/invoices/" + draft["Id"])["Status"].ToString());
        }

        [Fact]
        public void AnApprovalTheServerNoLongerHoldsShowsItsRefusal()
        {
            // A submitted document (draft false) is one that appears in jordan's approval list.
            var doc = NewDoc("sam", "/deliveries", false, ("A100", 1));
            OpenSales("ic_sales_do_2x.png", "jordan", "jordan123");
            Tap("My Approval");
            TapRow<DeliveryOrderApprovalModel>(a => a.OrderDetails.Id == doc["Id"].ToString());
            // sam deletes the document after jordan has opened its approval, so the approval
            // jordan is looking at is no longer held by the server.
            Api("sam", "DELETE", "/deliveries/" + doc["Id"]);
            var seen = Host.PhoneHost.Log.Count;
            Tap("APPROVE");

            // The refusal comes back asynchronously, so the test waits for it in the log entries
            // written after `seen`.
            Assert.True(Phone.WaitFor(() => Host.PhoneHost.Log.Skip(seen).Any(e => e.Contains("alert Error: This delivery order is no longer waiting for your approval."))));
            // The status is still "C" afterwards, so the rejected approve changed nothing on the
            // server.
            Assert.Equal("C", Api("sam", "GET", "/deliveries/" + doc["Id"])["Status"].ToString());
        }
    }
}
