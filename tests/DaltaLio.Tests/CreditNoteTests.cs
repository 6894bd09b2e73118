/*
 * Drives the credit note screens end to end against the shared backend: creating, editing,
 * duplicating, listing by month, submitting, deleting, cancelling and approving. After each step
 * it reads the documents back through the API to check what the server stored. Most tests seed a
 * document with NewDoc or a direct POST before OpenSales opens the app, so each one starts on a
 * known record. The tests expect status "P" after Submit (shown as Pending), "X" after Save as
 * Draft, "A" after approval and "D" after rejection.
 */
using System.Linq;
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.CreditNote.Approval;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.CreditNote;
using DaltaLio.Views.Sales.CreditNote.Approval;
using DaltaLio.Views.Sales.CreditNote.Create;
using DaltaLio.Views.Sales.CreditNote.Submission;
using Xunit;

namespace DaltaLio.Tests
{
    public class CreditNoteTests : SalesDocumentTest
    {
        /// <summary>
        /// Image of the home tile that OpenSales taps to reach the credit note pages.
        /// </summary>
        const string Tile = "ic_sales_cn_2x.png";

        [Fact]
        public void ACreditNoteIsCreatedWithItsLinesAndSubmitted()
        {
            OpenSales(Tile, "sam", "sam123");
            Tap("Create CN");
            Expect<CreateCreditNotePage>();
            PickCustomer("Borneo Retail Sdn Bhd", "Nur Aisyah");
            Tap("Create New Item");
            AddItems(("C300", 1));
            Tap("Submit");

            Expect<CreditNoteDetailsPage>();
            // The newest document is expected first in the list, so results[0] is the one just
            // submitted.
            var doc = Api("sam", "GET", "/creditnotes")["results"][0];
            Assert.Equal("P", doc["Status"].ToString());
            Assert.Equal("C300", doc["DocItems"][0]["ItemCode"].ToString());
            See(doc["DocumentNo"].ToString());
            See(Money(doc));
            // Going back from the details lands on the option page, not on the create form.
            Phone.Back();
            Expect<CreditNoteOptionPage>();
        }

        [Fact]
        public void ADraftIsEditedAndSavedWithTheNewQuantity()
        {
            // NewDoc gets true for the documents these tests treat as drafts and false for the
            // ones they treat as submitted.
            var draft = NewDoc("sam", "/creditnotes", true, ("D400", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<CreditNoteModel>(draft);
            Option("Edit");
            Expect<CreateCreditNotePage>();
            // The edit icon on the line opens the line editor, where typing 7 replaces the
            // quantity of 1.
            Tap("btn_edit.png");
            Expect<CreateCreditNoteItemPage>();
            Assert.True(Phone.Type("1", "7"));
            Tap("Save");
            // Saving the line only returns to the form; the document reaches the server through
            // Save as Draft.
            Tap("Save as Draft");

            Expect<CreditNoteDetailsPage>();
            var saved = Api("sam", "GET", "/creditnotes/" + draft["Id"]);
            Assert.Equal("X", saved["Status"].ToString());
            Assert.Equal(7m, (decimal)saved["DocItems"][0]["Qty"]);
            See(Money(saved));
        }

        [Fact]
        public void DuplicatingACreditNoteSavesACopyAsANewDraft()
        {
            var doc = NewDoc("sam", "/creditnotes", false, ("A100", 2));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<CreditNoteModel>(doc);
            Option("Duplicate");
            Expect<CreateCreditNotePage>();
            // Queued before the tap so that the next dialog is answered with Cancel.
            Phone.Answers.Enqueue("Cancel");
            Tap("Save as Draft");

            // The copy must have its own Id, be a draft and keep the source line's quantity of 2.
            var copy = Api("sam", "GET", "/creditnotes")["results"][0];
            Assert.NotEqual(doc["Id"].ToString(), copy["Id"].ToString());
            Assert.Equal("X", copy["Status"].ToString());
            Assert.Equal(2m, (decimal)copy["DocItems"][0]["Qty"]);
        }

        [Fact]
        public void MyCreditNotesAreListedByMonth()
        {
            // Posted directly so the document has a fixed date; 2024-06-11 falls under the June
            // 2024 group.
            var doc = Api("sam", "POST", "/creditnotes", "{\"CardCode\":\"C0001\",\"DocDate\":\"2024-06-11\",\"DocItems\":[{\"ItemCode\":\"C300\",\"Qty\":1}]}");
            OpenSales(Tile, "sam", "sam123");
            Tap("My Submission");
            Expect<CreditNoteSubmissionMonthPage>();
            See("June 2024");
            // The credit note month list uses the sales order month model for its rows.
            TapRow<SalesOrderMonthModel>(m => m.Year == 2024 && m.Month == 6);

            Expect<CreditNoteSubmissionPage>();
            See(doc["DocumentNo"].ToString());
        }

        [Fact]
        public void DetailsShowTheLinesAndEachLineOpens()
        {
            var doc = NewDoc("sam", "/creditnotes", false, ("B200", 1), ("S900", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<CreditNoteModel>(doc);

            Expect<CreditNoteDetailsPage>();
            See("Standing desk 140cm");
            // Tapping the second line's description opens that line's details, which show its item
            // code in the "(ST#...)" form.
            Tap("Installation service");
            Expect<CreditNoteItemDetailsPage>();
            See("(ST#S900)");
        }

        [Fact]
        public void SubmittingADraftSendsItForApproval()
        {
            var draft = NewDoc("sam", "/creditnotes", true, ("A100", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<CreditNoteModel>(draft);
            Tap("Submit");

            See("Pending");
            Assert.Equal("P", Api("sam", "GET", "/creditnotes/" + draft["Id"])["Status"].ToString());
        }

        [Fact]
        public void ADraftIsDeletedAndAnApprovedCreditNoteIsCancelled()
        {
            var draft = NewDoc("sam", "/creditnotes", true, ("A100", 1));
            var approved = NewDoc("sam", "/creditnotes", false, ("B200", 1));
            // jordan decides the second document before sam opens the app, so its cancel option
            // can be tried after the draft is deleted.
            Decide("jordan", "creditnotes", approved);
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<CreditNoteModel>(draft);
            Option("Delete");
            Expect<CreditNoteSubmissionPage>();
            TapRow<CreditNoteModel>(d => d.Id == approved["Id"].ToString());
            Option("Cancel DO");

            // Deleting removes the draft from the server list, while cancelling a decided document
            // only flags it as pending cancellation.
            Assert.DoesNotContain(Api("sam", "GET", "/creditnotes")["results"].AsArray(), d => d["Id"].ToString() == draft["Id"].ToString());
            Assert.True((bool)Api("sam", "GET", "/creditnotes/" + approved["Id"])["IsPendingCancellation"]);
        }

        [Fact]
        public void TheCancellationChainOpensFromItsOwnStrip()
        {
            var doc = NewDoc("sam", "/creditnotes", false, ("B200", 1));
            Decide("jordan", "creditnotes", doc);
            // The test expects this API delete of a decided document to start a cancellation
            // rather than remove it, since the document still opens afterwards.
            Api("sam", "DELETE", "/creditnotes/" + doc["Id"]);
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<CreditNoteModel>(doc);
            // This link is expected to open the approval progress of the cancellation rather than
            // that of the original approval.
            Tap("View Details >#2");

            Expect<ApprovalProgressDetailPage>();
            See("Cancellation Process");
        }

        [Fact]
        public void CopyingACreditNoteToAnInvoiceOnlySaysItIsComing()
        {
            var doc = NewDoc("sam", "/creditnotes", false, ("A100", 1));
            Decide("jordan", "creditnotes", doc);
            // The invoice count is read before the tap so that the later comparison proves no
            // invoice was made.
            var invoices = Api("sam", "GET", "/invoices")["recordCount"].ToString();
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<CreditNoteModel>(doc);
            // Log entries written before the tap are skipped, so only a message caused by this
            // option can match.
            var seen = Host.PhoneHost.Log.Count;
            Option("Copy to Sales Invoice");

            Assert.Contains(Host.PhoneHost.Log.Skip(seen), e => e.Contains("Copy To Sales Invoice: Feature On-going"));
            Expect<CreditNoteDetailsPage>();
            Assert.Equal(invoices, Api("sam", "GET", "/invoices")["recordCount"].ToString());
        }

        [Fact]
        public void TheApproverApprovesOneCreditNoteAndRejectsAnother()
        {
            var first = NewDoc("sam", "/creditnotes", false, ("A100", 1));
            var second = NewDoc("sam", "/creditnotes", false, ("B200", 1));
            OpenSales(Tile, "jordan", "jordan123");
            Tap("My Approval");
            Expect<CreditNoteApprovalPage>();
            Phone.Answers.Enqueue("Not needed");
            // The reject icon acts on second, the newer document, as the statuses checked below
            // show; the queued text becomes its remark.
            Tap("act_reject.png");
            // Opens first's row, types a remark into its approval box and approves it.
            TapRow<CreditNoteApprovalModel>(a => a.OrderDetails.Id == first["Id"].ToString());
            Assert.True(Phone.Type("0", "Fine"));
            Tap("APPROVE");

            Assert.Equal("A", Api("sam", "GET", "/creditnotes/" + first["Id"])["Status"].ToString());
            Assert.Equal("D", Api("sam", "GET", "/creditnotes/" + second["Id"])["Status"].ToString());
            Phone.Back();
            var rows = ((CreditNoteApprovalViewModel)Expect<CreditNoteApprovalPage>().BindingContext).Items;
            // Once decided, both documents must leave the approval list; the null check keeps the
            // wait from throwing on null entries, and Describe explains a failure.
            Assert.True(Phone.WaitFor(() => rows.All(a => a != null && a.OrderDetails.Id != first["Id"].ToString() && a.OrderDetails.Id != second["Id"].ToString())), Phone.Describe());
        }
    }
}
