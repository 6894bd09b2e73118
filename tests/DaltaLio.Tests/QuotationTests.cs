/*
 * Covers the quotation screens entirely through the phone UI: quotations are built with
 * NewQuotation and saved or submitted with Send. They are found again either on the details page
 * that Send leaves open or through the month and submission lists with OpenMine. Tests that need
 * an approver switch user in the same session, decide on the quotation from the approval list and
 * switch back, so the order of those steps matters. Document numbers are read from the screen with
 * Number and kept to find or compare documents later.
 */
using System;
using System.Linq;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.Quotation;
using DaltaLio.Views.Sales.Quotation.Approval;
using DaltaLio.Views.Sales.Quotation.Create;
using DaltaLio.Views.Sales.Quotation.Submission;
using DaltaLio.Views.Sales.SalesOrder.Create;
using DaltaLio.Views.Sales.SalesOrder.Submission;
using Xamarin.Forms;
using Xunit;

namespace DaltaLio.Tests
{
    public class QuotationTests : SalesFlow
    {
        const string Tile = "ic_sales_quotation_2x.png";

        /// <summary>
        /// Starts on the option page and leaves the create form filled in but unsaved, so the
        /// caller chooses between Send and a direct tap.
        /// </summary>
        void NewQuotation(string customer, string contact, params (string, int)[] lines)
        {
            Assert.True(Phone.Tap("CREATE_QUO"));
            Expect<CreateQuotationPage>();
            PickCustomer(customer, contact);
            Assert.True(Phone.Tap("Create New Item"));
            AddItems(lines);
        }

        /// <summary>
        /// Saves or submits the form and opens the quotation it made.
        /// </summary>
        void Send(string button, string status)
        {
            // Queued before the tap so the dialog shown after saving or submitting opens the new
            // quotation's details page.
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap(button), Phone.Describe());
            Expect<QuotationDetailsPage>();
            See(status);
        }

        /// <summary>
        /// Finds only quotations listed under the current month, since it opens today's month row.
        /// </summary>
        void OpenMine(string number)
        {
            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<QuotationSubmissionMonthPage>();
            Row(DateTime.Today.ToString("MMMM yyyy"));
            Expect<QuotationSubmissionPage>();
            Row(number);
            Expect<QuotationDetailsPage>();
        }

        [Fact]
        public void CreateQuotation()
        {
            OpenSales(Tile);
            NewQuotation("Acme Trading Sdn Bhd", "Lee Wei", ("A100", 2), ("D400", 3));
            // The form total already shows before anything is sent, and it must equal the total on
            // the details page afterwards.
            See("MYR 1,144.00");
            Send("Submit", "Pending");

            See("MYR 1,144.00");
            // The submitted quotation names its approver on the details page.
            See("Jordan Blake");
        }

        [Fact]
        public void EditDraft()
        {
            OpenSales(Tile);
            NewQuotation("Borneo Retail Sdn Bhd", "Nur Aisyah", ("C300", 1));
            Send("Save as Draft", "Draft");

            Option("Edit");
            Expect<CreateQuotationPage>();
            See("ST#C300");
            // On the edit form, btn_addnew adds another item, whereas a fresh form uses Create New
            // Item.
            Assert.True(Phone.Tap("btn_addnew.png"));
            AddItems(("D400", 2));
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<QuotationDetailsPage>();
            // After the edit, the draft holds C300 × 1 and D400 × 2, and the total must cover both
            // lines.
            See("MYR 451.00");
            See("Draft");
        }

        [Fact]
        public void DuplicateQuotation()
        {
            OpenSales(Tile);
            NewQuotation("Straits Office Supplies Pte Ltd", "Tan Mei Ling", ("B200", 1));
            Send("Submit", "Pending");
            var original = Number("QUO");

            Option("Duplicate");
            Expect<CreateQuotationPage>();
            See("ST#B200");
            Send("Submit", "Pending");
            // The duplicate gets its own number, read from the screen after its details page
            // opens.
            Assert.NotEqual(original, Number("QUO"));
            // This total is shown in SGD, while the quotations for the other customers show MYR.
            See("SGD 1,080.00");
        }

        [Fact]
        public void MyQuotationsByMonth()
        {
            OpenSales(Tile);
            NewQuotation("Acme Trading Sdn Bhd", "Lee Wei", ("S900", 3));
            // Cancel on the post-save dialog leaves the user on the option page, which the next
            // Expect checks.
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<QuotationOptionPage>();

            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<QuotationSubmissionMonthPage>();
            Row(DateTime.Today.ToString("MMMM yyyy"));
            Expect<QuotationSubmissionPage>();
            // Only the amount is checked in the month's list, since no number was read for this
            // draft.
            See("MYR 495.00");
        }

        [Fact]
        public void QuotationDetails()
        {
            OpenSales(Tile);
            NewQuotation("Acme Trading Sdn Bhd", "Lee Wei", ("A100", 1));
            Send("Submit", "Pending");
            See("ST#A100");

            // The details card must be expanded before the call icon is reachable, and the call
            // shows a message that the next line checks.
            Assert.True(Phone.Tap("Expand"));
            Assert.True(Phone.Tap("act_call_2.png"));
            Told("603-77221000");
            // View Details > opens the approval progress page, which lists the approver.
            Assert.True(Phone.Tap("View Details >"));
            Expect<ApprovalProgressDetailPage>();
            See("Jordan Blake");
        }

        [Fact]
        public void SubmitDraftFromDetails()
        {
            OpenSales(Tile);
            NewQuotation("Borneo Retail Sdn Bhd", "Nur Aisyah", ("D400", 4));
            Send("Save as Draft", "Draft");

            Assert.True(Phone.Tap("Submit"));
            See("Pending");
            See("Jordan Blake");
        }

        [Fact]
        public void DeleteDraft()
        {
            OpenSales(Tile);
            NewQuotation("Acme Trading Sdn Bhd", "Lee Wei", ("C300", 2));
            Send("Save as Draft", "Draft");
            // Read before deleting, since the details page is gone afterwards.
            var number = Number("QUO");

            Option("Delete");
            Expect<QuotationOptionPage>();
            Told("Quotation deleted.");
            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<QuotationSubmissionMonthPage>();
            // The month row may be missing once its only quotation is deleted, so the list is
            // opened only if the row shows up within the wait.
            if (Phone.WaitFor(() => Phone.Describe().Contains(DateTime.Today.ToString("MMMM yyyy")), 2000))
            {
                Row(DateTime.Today.ToString("MMMM yyyy"));
                Expect<QuotationSubmissionPage>();
            }
            // Passes whether the check runs on the month page or on the opened list.
            Assert.DoesNotContain(number, Phone.Describe());
        }

        [Fact]
        public void CompareVersions()
        {
            OpenSales(Tile);
            NewQuotation("Acme Trading Sdn Bhd", "Lee Wei", ("A100", 1));
            Send("Save as Draft", "Draft");
            Option("Edit");
            Expect<CreateQuotationPage>();
            Assert.True(Phone.Tap("btn_addnew.png"));
            AddItems(("D400", 1));
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<QuotationDetailsPage>();
            // Submitting after this edit makes a version label appear on the details page.
            See("MYR 528.00");
            Assert.True(Phone.Tap("Submit"));
            See("Pending");

            // The version label's full text is not known in advance, so it is read from the first
            // Label starting with Version and then tapped; WaitFor repeats this until it succeeds.
            Assert.True(Phone.WaitFor(() => Phone.Tap(Phone.Views().OfType<Label>().First(l => l.Text?.StartsWith("Version ") == true).Text)));
            Assert.True(Phone.Tap("Comparison"));
            Expect<QuotationVersionDetailsPage>();
            // The comparison lists the added D400 line and the totals before and after it, 440.0
            // and 528.0, the second matching the MYR 528.00 saved draft.
            See("ITEM - ST#D400");
            See("440.0");
            See("528.0");
        }

        [Fact]
        public void CopyToSalesOrder()
        {
            OpenSales(Tile);
            NewQuotation("Borneo Retail Sdn Bhd", "Nur Aisyah", ("C300", 2));
            Send("Submit", "Pending");
            var number = Number("QUO");
            // The approver acts in a separate login, and then the submitter logs back in; after
            // each switch the sales tile is reopened.
            SwitchUser("jordan", "jordan123");
            OpenSalesTile(Tile);
            Assert.True(Phone.Tap("APPROVAL"));
            Expect<QuotationApprovalPage>();
            Decide(number, "act_approve.png", "Go ahead");
            SwitchUser("sam", "sam123");
            OpenSalesTile(Tile);
            OpenMine(number);
            // After approval, the quotation shows as OPEN to its submitter.
            See("OPEN");

            Option("Copy to Sales Order");
            Expect<CreateSalesOrderPage>();
            // The sales order form carries the number of the quotation it was copied from.
            See("Quotation No.: " + number);
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap("Submit"));
            Expect<SalesOrderDetailsPage>();
            See("Pending");
            See("MYR 484.00");
        }

        [Fact]
        public void ApproveAndRejectQuotations()
        {
            OpenSales(Tile);
            NewQuotation("Acme Trading Sdn Bhd", "Lee Wei", ("D400", 5));
            Send("Submit", "Pending");
            var approved = Number("QUO");
            // Goes back to the option page so the second quotation starts from CREATE_QUO.
            Phone.Back();
            Expect<QuotationOptionPage>();
            NewQuotation("Acme Trading Sdn Bhd", "Lee Wei", ("D400", 6));
            Send("Submit", "Pending");
            var rejected = Number("QUO");
            SwitchUser("jordan", "jordan123");
            OpenSalesTile(Tile);
            Assert.True(Phone.Tap("APPROVAL"));
            Expect<QuotationApprovalPage>();

            Decide(approved, "act_approve.png", "Fine");
            Told("Quotation approved.");
            // The second quotation is opened instead of being decided from the list, and it is
            // rejected from its details page with a reason typed into entry 0.
            Row(rejected);
            Expect<QuotationDetailsPage>();
            See("REJECT");
            Phone.Type("0", "Price too low");
            Assert.True(Phone.Tap("REJECT"));
            See("Rejected");
        }

        [Fact]
        public void FormRulesShowTheirMessageAndSendNothing()
        {
            // Runs as a separate user whose submission list is expected to be empty at the end.
            OpenSales(Tile, "morgan", "morgan123");
            Assert.True(Phone.Tap("CREATE_QUO"));
            Expect<CreateQuotationPage>();

            Assert.True(Phone.Tap("Submit"));
            // Validation runs in order: customer first, then items, then the Valid Until date, and
            // each check blocks the send with its own message.
            Told("Please select a Customer");
            PickCustomer("Acme Trading Sdn Bhd", "Lee Wei");
            Assert.True(Phone.Tap("Submit"));
            Told("Please add at least one Item");
            Assert.True(Phone.Tap("Create New Item"));
            AddItems(("A100", 1));
            // A Valid Until date of yesterday fails the check against the document date, even for
            // Save as Draft.
            PickDate("Valid Until", DateTime.Today.AddDays(-1));
            Assert.True(Phone.Tap("Save as Draft"));
            Told("Valid Until should be greater than Doc Date.");

            Phone.Back();
            Expect<QuotationOptionPage>();
            Assert.True(Phone.Tap("SUBMISSION"));
            Expect<QuotationSubmissionMonthPage>();
            // No records shows that none of the three refused sends saved a quotation.
            See("You have no records");
        }
    }
}
