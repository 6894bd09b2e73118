/*
 * Exercises the proforma invoice screens end to end: documents are created either through the
 * phone UI or directly through the API, the UI is driven to act on them, and the API is read back
 * to check what the server stored. The assertions expect status P after a submit, X after a save
 * as draft, A after approval and D after rejection. Base class helpers open the sales tile, seed
 * documents with NewDoc and record approver decisions with Decide, so each test sets up its own
 * documents.
 */
using System.Linq;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Views.Sales.CreditNote.Create;
using DaltaLio.Views.Sales.ProfomaInvoice;
using DaltaLio.Views.Sales.ProfomaInvoice.Approval;
using DaltaLio.Views.Sales.ProfomaInvoice.Create;
using DaltaLio.Views.Sales.ProfomaInvoice.Submission;
using Xunit;

namespace DaltaLio.Tests
{
    public class ProformaInvoiceTests : SalesDocumentTest
    {
        /// <summary>
        /// Image name of the dashboard tile that opens the proforma invoice area; every test passes
        /// it to OpenSales.
        /// </summary>
        const string Tile = "ic_proforma_inv_1.png";

        [Fact]
        public void AProformaInvoiceIsCreatedWithItsLinesAndSubmitted()
        {
            OpenSales(Tile, "sam", "sam123");
            Tap("Create Proforma Invoice");
            Expect<CreateProformaInvoicePage>();
            PickCustomer("Acme Trading Sdn Bhd", "Lee Wei");
            Tap("Create New Item");
            AddItems(("B200", 1), ("C300", 2));
            Tap("Submit");

            Expect<ProformaInvoiceDetailsPage>();
            // The newest invoice is expected first in the list, so index 0 is the one just
            // submitted.
            var doc = Api("sam", "GET", "/proformainvoices")["results"][0];
            Assert.Equal("P", doc["Status"].ToString());
            // Line order on the server must follow the order in which the items were added in the
            // form.
            Assert.Equal(new[] { "B200", "C300" }, doc["DocItems"].AsArray().Select(l => l["ItemCode"].ToString()));
            See(doc["DocumentNo"].ToString());
            // The total shown on the details page must match the amount Money reads from the
            // server copy.
            See(Money(doc));
            Phone.Back();
            // Back from the details page returns to the option page rather than the create form.
            Expect<ProfomaInvoiceOptionPage>();
        }

        [Fact]
        public void ADraftIsEditedAndSavedWithTheNewQuantity()
        {
            // True seeds the document as a draft, which matches the X status read back after the
            // save.
            var draft = NewDoc("sam", "/proformainvoices", true, ("C300", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<ProformaInvoiceModel>(draft);
            Option("Edit");
            Expect<CreateProformaInvoicePage>();
            Tap("btn_edit.png");
            Expect<CreateProformaInvoiceItemPage>();
            // Entry 1 on the item page holds the quantity; typing 6 here is what produces the
            // saved line's Qty of 6.
            Assert.True(Phone.Type("1", "6"));
            Tap("Save");
            Tap("Save as Draft");

            Expect<ProformaInvoiceDetailsPage>();
            var saved = Api("sam", "GET", "/proformainvoices/" + draft["Id"]);
            Assert.Equal("X", saved["Status"].ToString());
            Assert.Equal(6m, (decimal)saved["DocItems"][0]["Qty"]);
            See(Money(saved));
        }

        [Fact]
        public void DuplicatingAProformaInvoiceSavesACopyAsANewDraft()
        {
            var doc = NewDoc("sam", "/proformainvoices", false, ("S900", 2));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<ProformaInvoiceModel>(doc);
            Option("Duplicate");
            Expect<CreateProformaInvoicePage>();
            // A queued Cancel answers the dialog raised by Save as Draft, so the test reads the
            // server right away instead of following the dialog to the details page.
            Phone.Answers.Enqueue("Cancel");
            Tap("Save as Draft");

            var copy = Api("sam", "GET", "/proformainvoices")["results"][0];
            // A new Id shows the duplicate was saved as a separate document and did not overwrite
            // the original.
            Assert.NotEqual(doc["Id"].ToString(), copy["Id"].ToString());
            Assert.Equal("X", copy["Status"].ToString());
            Assert.Equal("S900", copy["DocItems"][0]["ItemCode"].ToString());
        }

        [Fact]
        public void MyProformaInvoicesAreListedByMonth()
        {
            // Posted straight to the API with a fixed document date, so the month row to open is
            // known whatever today's date is.
            var doc = Api("sam", "POST", "/proformainvoices", "{\"CardCode\":\"C0002\",\"DocDate\":\"2024-05-20\",\"DocItems\":[{\"ItemCode\":\"D400\",\"Qty\":5}]}");
            OpenSales(Tile, "sam", "sam123");
            Tap("My Submission");
            Expect<ProformaInvoiceSubmissionMonthPage>();
            See("May 2024");
            // Rows on the month page are matched on the model's Year and Month rather than by
            // visible text.
            TapRow<SalesOrderMonthModel>(m => m.Year == 2024 && m.Month == 5);

            Expect<ProformaInvoiceSubmissionPage>();
            See(doc["DocumentNo"].ToString());
        }

        [Fact]
        public void DetailsShowTheLinesAndEachLineOpens()
        {
            var doc = NewDoc("sam", "/proformainvoices", false, ("A100", 1), ("D400", 2));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<ProformaInvoiceModel>(doc);

            Expect<ProformaInvoiceDetailsPage>();
            See("Ergo office chair");
            Tap("Desk lamp LED");
            Expect<ProformaInvoiceItemDetailsPage>();
            // The item details page shows the item code in this bracketed form.
            See("(ST#D400)");
        }

        [Fact]
        public void SubmittingADraftSendsItForApproval()
        {
            var draft = NewDoc("sam", "/proformainvoices", true, ("A100", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<ProformaInvoiceModel>(draft);
            Tap("Submit");

            See("Pending");
            Assert.Equal("P", Api("sam", "GET", "/proformainvoices/" + draft["Id"])["Status"].ToString());
        }

        [Fact]
        public void DraftsAndRejectedProformaInvoicesAreDeleted()
        {
            var draft = NewDoc("sam", "/proformainvoices", true, ("A100", 1));
            var rejected = NewDoc("sam", "/proformainvoices", false, ("B200", 1));
            // Without the trailing reject argument, Decide records an approval, which the credit
            // note test below relies on; here it rejects, so the second document is a rejected one
            // to delete.
            Decide("jordan", "proformainvoices", rejected, "reject");
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<ProformaInvoiceModel>(draft);
            Option("Delete");
            // Deleting returns to the submission list, so the rejected row can be opened straight
            // from there.
            Expect<ProformaInvoiceSubmissionPage>();
            TapRow<ProformaInvoiceModel>(d => d.Id == rejected["Id"].ToString());
            Option("Delete");

            Expect<ProformaInvoiceSubmissionPage>();
            var left = Api("sam", "GET", "/proformainvoices")["results"].AsArray().Select(d => d["Id"].ToString()).ToList();
            Assert.DoesNotContain(draft["Id"].ToString(), left);
            // Both Ids must be gone from the server list, not just hidden in the UI.
            Assert.DoesNotContain(rejected["Id"].ToString(), left);
        }

        [Fact]
        public void AnApprovedProformaInvoiceIsCopiedToACreditNote()
        {
            var doc = NewDoc("sam", "/proformainvoices", false, ("C300", 3));
            Decide("jordan", "proformainvoices", doc);
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<ProformaInvoiceModel>(doc);
            Option("Copy to Credit Note");
            // Copying opens the credit note form already filled with the invoice's lines.
            Expect<CreateCreditNotePage>();
            See("Monitor arm, dual");
            Phone.Answers.Enqueue("Cancel");
            Tap("Submit");

            // The note gets its own pending status and keeps the invoice's quantity of 3.
            var note = Api("sam", "GET", "/creditnotes")["results"][0];
            Assert.Equal("P", note["Status"].ToString());
            Assert.Equal(3m, (decimal)note["DocItems"][0]["Qty"]);
        }

        [Fact]
        public void TheApproverApprovesOneProformaInvoiceAndRejectsAnother()
        {
            var first = NewDoc("sam", "/proformainvoices", false, ("A100", 1));
            var second = NewDoc("sam", "/proformainvoices", false, ("B200", 1));
            OpenSales(Tile, "jordan", "jordan123");
            Tap("My Approval");
            Expect<ProformaInvoiceApprovalPage>();
            // Queued before the reject tap so the reason prompt it raises is answered.
            Phone.Answers.Enqueue("Not needed");
            // The reject icon tapped here is on the second document's row, since the assertions
            // below expect that one rejected.
            Tap("act_reject.png");
            // The first document is opened by matching the approval model's nested Id.
            TapRow<ProformaInvoiceApprovalModel>(a => a.OrderDetails.Id == first["Id"].ToString());
            // Entry 0 is the remark box that is filled before APPROVE.
            Assert.True(Phone.Type("0", "Fine"));
            Tap("APPROVE");

            Assert.Equal("A", Api("sam", "GET", "/proformainvoices/" + first["Id"])["Status"].ToString());
            Assert.Equal("D", Api("sam", "GET", "/proformainvoices/" + second["Id"])["Status"].ToString());
        }
    }
}
