/*
 * Drives the sales order jobs end to end through the app, signed in as sam and, for approvals, as
 * jordan. `NewOrder` starts on the order option page and leaves the create page filled. `Send`
 * pre-answers the post-send dialog with "View Details" so that it lands on the details page.
 * `OpenMine` finds an order through Submission and the current month. `ApprovedOrder` chains these
 * steps with two user switches, so that the copy tests start from an approved order shown as
 * "OPEN". Totals are checked as the pages format them, with currency and two decimals.
 */
using System;
using Plugin.Messaging;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.DeliveryOrder.Submission;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.ProfomaInvoice.Create;
using DaltaLio.Views.Sales.SalesOrder;
using DaltaLio.Views.Sales.SalesOrder.Approval;
using DaltaLio.Views.Sales.SalesOrder.Create;
using DaltaLio.Views.Sales.SalesOrder.Listing;
using DaltaLio.Views.Sales.SalesOrder.Submission;
using Xunit;

namespace DaltaLio.Tests
{
    public class SalesOrderTests : SalesFlow
    {
        /// <summary>
        /// The image name by which `OpenSales` and `OpenSalesTile` find the sales order tile on the
        /// Sales home page.
        /// </summary>
        const string Tile = "ic_sales_so_2x.png";

        /// <summary>
        /// Requires the order option page, where the "CREATE_SO" button is shown.
        /// </summary>
        void NewOrder(string customer, string contact, params (string, int)[] lines)
        {
            Assert.True(Phone.Tap("CREATE_SO"));
            Expect<CreateSalesOrderPage>();
            PickCustomer(customer, contact);
            // Opens the item list page that `AddItems` expects to be on.
            Assert.True(Phone.Tap("Create New Item"));
            AddItems(lines);
        }

        void Send(string button, string status)
        {
            // Queued first because the dialog shown after saving or submitting takes the next
            // answer; "View Details" leads to the details page, while "Cancel" (as in
            // OrdersByWeekOrMonth) returns to the option page.
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap(button), Phone.Describe());
            Expect<SalesOrderDetailsPage>();
            See(status);
        }

        void OpenMine(string number)
        {
            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<SalesOrderListingPage>();
            // Submissions are grouped by month, and the orders were made today, so the row is
            // labelled with today's month and year.
            Row(DateTime.Today.ToString("MMMM yyyy"));
            Expect<SalesOrderSubmissionPage>();
            Row(number);
            Expect<SalesOrderDetailsPage>();
        }

        /// <summary>
        /// Submits an order and has jordan approve it from his list; sam is signed in again after.
        /// </summary>
        string ApprovedOrder(string customer, string contact, params (string, int)[] lines)
        {
            OpenSales(Tile);
            NewOrder(customer, contact, lines);
            Send("Submit", "Pending");
            // The SO number is read from the details header right after submitting, before
            // anything else is opened.
            var number = Number("SO");
            SwitchUser("jordan", "jordan123");
            OpenSalesTile(Tile);
            Assert.True(Phone.Tap("APPROVAL"));
            Expect<SalesOrderApprovalPage>();
            // jordan's row buttons approve the order, and `Decide` waits until the number has left
            // the list.
            Decide(number, "act_approve.png", "Approved");
            SwitchUser("sam", "sam123");
            OpenSalesTile(Tile);
            OpenMine(number);
            // An approved order shows "OPEN" on sam's details page.
            See("OPEN");
            return number;
        }

        [Fact]
        public void CreateSalesOrder()
        {
            OpenSales(Tile);
            NewOrder("Acme Trading Sdn Bhd", "Lee Wei", ("A100", 3));
            // The total is first checked on the create page and then again on the details page
            // after submitting, so the server's figure must match the form's.
            See("MYR 1,320.00");
            Send("Submit", "Pending");

            See("MYR 1,320.00");
            See("Jordan Blake");
        }

        [Fact]
        public void EditDraft()
        {
            OpenSales(Tile);
            NewOrder("Borneo Retail Sdn Bhd", "Nur Aisyah", ("C300", 1));
            Send("Save as Draft", "Draft");

            // Edit reopens the create page with the draft's existing C300 line still listed.
            Option("Edit");
            Expect<CreateSalesOrderPage>();
            See("ST#C300");
            // The image button opens the item list again, so a second line can be added to the
            // draft.
            Assert.True(Phone.Tap("btn_addnew.png"));
            AddItems(("D400", 1));
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<SalesOrderDetailsPage>();
            // The total now covers both lines, and the order stays a draft.
            See("MYR 346.50");
            See("Draft");
        }

        [Fact]
        public void DuplicateOrder()
        {
            OpenSales(Tile);
            NewOrder("Straits Office Supplies Pte Ltd", "Tan Mei Ling", ("B200", 2));
            Send("Submit", "Pending");
            var original = Number("SO");

            // Duplicate prefills a new create page from the submitted order; submitting it must
            // produce a different number with the same SGD total.
            Option("Duplicate");
            Expect<CreateSalesOrderPage>();
            See("ST#B200");
            Send("Submit", "Pending");
            Assert.NotEqual(original, Number("SO"));
            See("SGD 2,160.00");
        }

        [Fact]
        public void OrdersByWeekOrMonth()
        {
            OpenSales(Tile);
            NewOrder("Acme Trading Sdn Bhd", "Lee Wei", ("S900", 4));
            // "Cancel" for the post-save dialog keeps the app on the option page, which is where
            // the listing test needs to start.
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<SalesOrderOptionPage>();

            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<SalesOrderListingPage>();
            Row(DateTime.Today.ToString("MMMM yyyy"));
            Expect<SalesOrderSubmissionPage>();
            // The same 660.00 total must be found through the weekly tab, then again through the
            // Monthly tab.
            See("MYR 660.00");
            Phone.Back();
            Expect<SalesOrderListingPage>();
            Assert.True(Phone.Tap("Monthly"));
            Row(DateTime.Today.ToString("MMMM yyyy"));
            Expect<SalesOrderSubmissionPage>();
            See("MYR 660.00");
        }

        [Fact]
        public void TheMonthlyTabKeepsTheSearchTypedOnTheWeeklyTab()
        {
            var month = DateTime.Today.ToString("MMMM yyyy");
            OpenSales(Tile);
            NewOrder("Acme Trading Sdn Bhd", "Lee Wei", ("S900", 4));
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<SalesOrderOptionPage>();

            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<SalesOrderListingPage>();
            See(month);
            Assert.True(Phone.Type("Search SO / Ref, BP Name / Code", "No such order"));
            // Waits until the typed search has filtered today's month row out of the weekly tab.
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains(month)), Phone.Describe());
            Assert.True(Phone.Tap("Monthly"));
            Phone.Settle();
            // Checked once after settling rather than waited for, because the month must never
            // reappear on the Monthly tab: the search typed on the weekly tab has to carry over.
            Assert.DoesNotContain(month, Phone.Describe());
        }

        [Fact]
        public void OrderDetails()
        {
            OpenSales(Tile);
            NewOrder("Borneo Retail Sdn Bhd", "Nur Aisyah", ("A100", 1));
            Send("Submit", "Pending");
            See("ST#A100");
            See("Delivery Orders");

            Assert.True(Phone.Tap("ic_call.png"));
            // The dialer is the test's PhoneCallTask, which records the numbers it was asked to
            // call; the customer's number must be among them.
            Assert.Contains("60 82-414 100", ((PhoneCallTask)CrossMessaging.Current.PhoneDialer).Calls);
            Assert.True(Phone.Tap("View Details >"));
            Expect<ApprovalProgressDetailPage>();
            See("Jordan Blake");
            Phone.Back();
            Expect<SalesOrderDetailsPage>();
            // The toolbar's options come back once the details page has loaded again after Back.
            Assert.True(Phone.WaitFor(() => Phone.Shown.ToolbarItems.Count > 0), Phone.Describe());
        }

        [Fact]
        public void SubmitDraftFromDetails()
        {
            OpenSales(Tile);
            NewOrder("Acme Trading Sdn Bhd", "Lee Wei", ("C300", 5));
            Send("Save as Draft", "Draft");

            // A draft's details page offers Submit directly, which moves the order to Pending with
            // its approver.
            Assert.True(Phone.Tap("Submit"));
            See("Pending");
            See("Jordan Blake");
        }

        [Fact]
        public void DeleteDraft()
        {
            OpenSales(Tile);
            NewOrder("Acme Trading Sdn Bhd", "Lee Wei", ("B200", 3));
            Send("Save as Draft", "Draft");
            var number = Number("SO");

            Option("Delete");
            Told("Sales Order Deleted");
            Expect<SalesOrderOptionPage>();
            // Exactly one device message may mention deletion, compared case-insensitively, so a
            // second or duplicated notice fails the test.
            Assert.Single(Asked, entry => entry.Contains("deleted", StringComparison.OrdinalIgnoreCase));
            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<SalesOrderListingPage>();
            // The month row is only there if other orders from this month remain, so it is opened
            // only when it shows up within the wait.
            if (Phone.WaitFor(() => Phone.Describe().Contains(DateTime.Today.ToString("MMMM yyyy")), 2000))
            {
                Row(DateTime.Today.ToString("MMMM yyyy"));
                Expect<SalesOrderSubmissionPage>();
            }
            // Whether or not the month row showed up, the deleted number must not be on screen.
            Assert.DoesNotContain(number, Phone.Describe());
        }

        [Fact]
        public void CopyToInvoiceProformaAndDeliveryOrder()
        {
            // Copying is done from an approved order, which `ApprovedOrder` prepares.
            var number = ApprovedOrder("Borneo Retail Sdn Bhd", "Nur Aisyah", ("D400", 7));

            Option("Copy to Sales Invoice");
            Expect<CreateInvoicePage>();
            See("ST#D400");
            Phone.Back();
            Expect<SalesOrderDetailsPage>();
            Option("Copy to Proforma Invoice");
            Expect<CreateProformaInvoicePage>();
            See("ST#D400");
            Phone.Back();
            Expect<SalesOrderDetailsPage>();
            Option("Copy to Delivery Order");
            Expect<CreateDeliveryOrderPage>();
            // The delivery order form shows the source order's number.
            See("SO NO: " + number);
            // "Cancel" after submitting returns to the sales order's details, not to the new
            // delivery order.
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Submit"));
            Expect<SalesOrderDetailsPage>();

            // Pulling reloads the details, so that the new DO number appears and can be tapped to
            // open the delivery order.
            Pull();
            Assert.True(Phone.Tap(Number("DO")));
            Expect<DeliveryOrderDetailsPage>();
        }

        [Fact]
        public void ApproveAndRejectOrders()
        {
            OpenSales(Tile);
            NewOrder("Acme Trading Sdn Bhd", "Lee Wei", ("D400", 8));
            Send("Submit", "Pending");
            var approved = Number("SO");
            Phone.Back();
            Expect<SalesOrderOptionPage>();
            NewOrder("Acme Trading Sdn Bhd", "Lee Wei", ("D400", 9));
            Send("Submit", "Pending");
            var rejected = Number("SO");
            SwitchUser("jordan", "jordan123");
            OpenSalesTile(Tile);
            Assert.True(Phone.Tap("APPROVAL"));
            Expect<SalesOrderApprovalPage>();

            // Approves through the row's own button, which takes the remarks as the queued answer.
            Decide(approved, "act_approve.png", "Fine");
            Told("Sales order approved.");
            // Only the second order is still listed, because `Decide` waited for the approved row
            // to leave.
            Row(rejected);
            Expect<SalesOrderDetailsPage>();
            See("REJECT");
            Phone.Type("0", "Too many lamps");
            Assert.True(Phone.Tap("REJECT"));
            See("Rejected");
        }
    }
}
