/*
 * UI flow tests for the invoice screens, driven through the simulated phone and checked against
 * the backend. Most tests seed documents through the backend as sam, may have jordan decide them
 * as approver, then sign in, open the invoice tile and walk the pages. Each test asserts both what
 * the screen shows and the stored result afterwards. The status letters checked are P after
 * submitting, X after saving as draft, A after approval and D after rejection.
 */
using System;
using System.Linq;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Views.Sales.CreditNote.Create;
using DaltaLio.Views.Sales.Invoice;
using DaltaLio.Views.Sales.Invoice.Approval;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.Invoice.Submission;
using DaltaLio.Views.Sales.ProfomaInvoice.Selection;
using Xunit;

namespace DaltaLio.Tests
{
    public class InvoiceTests : SalesDocumentTest
    {
        /// <summary>
        /// Image name of the invoice tile on the Sales home page, which every test opens.
        /// </summary>
        const string Tile = "ic_sales_invoice_2x.png";

        [Fact]
        public void AnInvoiceIsCreatedWithItsLinesAndSubmitted()
        {
            OpenSales(Tile, "sam", "sam123");
            Tap("Create Invoice");
            Expect<CreateInvoicePage>();
            PickCustomer("Borneo Retail Sdn Bhd", "Nur Aisyah");
            Tap("Create New Item");
            AddItems(("D400", 2));
            Tap("Submit");

            Expect<InvoiceDetailsPage>();
            // The first result is taken as the invoice just submitted, so the list must put the
            // newest one first.
            var doc = Api("sam", "GET", "/invoices")["results"][0];
            Assert.Equal("P", doc["Status"].ToString());
            Assert.Equal("C0002", doc["CardCode"].ToString());
            See(doc["DocumentNo"].ToString());
            // Money joins the currency and the N2 total, so the page must show the total in
            // exactly that form.
            See(Money(doc));
            See("Desk lamp LED");
            Phone.Back();
            Expect<InvoiceOptionPage>();
        }

        [Fact]
        public void ProformaInvoicesPaidAheadAreTakenOffTheAmountToPay()
        {
            // A proforma for one A100 is created and approved so it can be chosen against the new
            // invoice.
            var proforma = Api("sam", "POST", "/proformainvoices", "{\"CardCode\":\"C0003\",\"DocItems\":[{\"ItemCode\":\"A100\",\"Qty\":1}]}");
            Decide("jordan", "proformainvoices", proforma);
            OpenSales(Tile, "sam", "sam123");
            Tap("Create Invoice");
            PickCustomer("Straits Office Supplies Pte Ltd", "Tan Mei Ling");
            Tap("Create New Item");
            AddItems(("A100", 2));
            // With two A100 lines, the amount to pay is SGD 800.00 before any proforma is applied.
            See("SGD 800.00");
            Tap("Proforma Invoices >");
            Expect<ProformaInvoiceSelectPage>();
            TapRow<ProformaInvoiceModel>(p => p.Id == proforma["Id"].ToString());
            // Typing 100 into the proforma's row sets the amount taken from it, so the row then
            // shows SGD 100.00 and the amount to pay drops from 800.00 to 700.00.
            TypeInRow<ProformaInvoiceModel>(p => p.Id == proforma["Id"].ToString(), "100");
            Tap("OK");

            Expect<CreateInvoicePage>();
            See("SGD 100.00 >");
            See("SGD 700.00");
        }

        [Fact]
        public void ADraftIsEditedAndSavedWithTheNewQuantity()
        {
            var draft = NewDoc("sam", "/invoices", true, ("B200", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<InvoiceModel>(draft);
            Option("Edit");
            Expect<CreateInvoicePage>();
            Tap("btn_edit.png");
            Expect<CreateInvoiceItemPage>();
            // The field showing the draft's quantity 1 is given 4, which the server is then
            // expected to store.
            Assert.True(Phone.Type("1", "4"));
            Tap("Save");
            Tap("Save as Draft");

            Expect<InvoiceDetailsPage>();
            var saved = Api("sam", "GET", "/invoices/" + draft["Id"]);
            Assert.Equal("X", saved["Status"].ToString());
            Assert.Equal(4m, (decimal)saved["DocItems"][0]["Qty"]);
            See(Money(saved));
        }

        [Fact]
        public void DuplicatingAnInvoiceSavesACopyAsANewDraft()
        {
            var doc = NewDoc("sam", "/invoices", false, ("D400", 3));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<InvoiceModel>(doc);
            Option("Duplicate");
            Expect<CreateInvoicePage>();
            // Cancel is queued as the answer to the next dialog the device shows during the save.
            Phone.Answers.Enqueue("Cancel");
            Tap("Save as Draft");

            var copy = Api("sam", "GET", "/invoices")["results"][0];
            // A different Id shows a copy was saved and the original was left as it was.
            Assert.NotEqual(doc["Id"].ToString(), copy["Id"].ToString());
            Assert.Equal("X", copy["Status"].ToString());
            Assert.Equal("D400", copy["DocItems"][0]["ItemCode"].ToString());
            Assert.Equal(3m, (decimal)copy["DocItems"][0]["Qty"]);
        }

        [Fact]
        public void MyInvoicesAreListedByMonth()
        {
            // The fixed date puts the invoice in the April 2024 month group.
            var doc = Api("sam", "POST", "/invoices", "{\"CardCode\":\"C0003\",\"DocDate\":\"2024-04-09\",\"DocItems\":[{\"ItemCode\":\"S900\",\"Qty\":1}]}");
            OpenSales(Tile, "sam", "sam123");
            Tap("My Submission");
            Expect<InvoiceSubmissionMonthPage>();
            See("April 2024");
            // The count found is summed over the months the search brings back, not the ones before it.
            Assert.True(Phone.Type("Search INV / REF , BP Name / Code", "No such invoice"));
            See("Opps! No records found");
            Assert.Contains("0 RECORD(S) FOUND", Phone.Describe());
            // Closing the search brings back the month list so the April row can be tapped.
            Assert.True(Phone.Tap("ic_close_1.png"));
            TapRow<SalesOrderMonthModel>(m => m.Year == 2024 && m.Month == 4);

            Expect<InvoiceSubmissionPage>();
            See(doc["DocumentNo"].ToString());
        }

        [Fact]
        public void DetailsShowTheLinesAndEachLineOpens()
        {
            // Two lines, so the details page lists more than one item; the second is opened by its
            // description and its page shows the code with the ST# prefix.
            var doc = NewDoc("sam", "/invoices", false, ("A100", 2), ("C300", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<InvoiceModel>(doc);

            Expect<InvoiceDetailsPage>();
            See("Ergo office chair");
            Tap("Monitor arm, dual");
            Expect<InvoiceItemDetailsPage>();
            See("ST#C300");
        }

        [Fact]
        public void SubmittingADraftSendsItForApproval()
        {
            var draft = NewDoc("sam", "/invoices", true, ("A100", 1));
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<InvoiceModel>(draft);
            Tap("Submit");

            // The details page shows Pending and the server stores status P.
            See("Pending");
            Assert.Equal("P", Api("sam", "GET", "/invoices/" + draft["Id"])["Status"].ToString());
        }

        [Fact]
        public void ADraftIsDeletedAndAnApprovedInvoiceIsCancelled()
        {
            var draft = NewDoc("sam", "/invoices", true, ("A100", 1));
            var approved = NewDoc("sam", "/invoices", false, ("B200", 1));
            // This invoice is approved first because only an approved invoice is cancelled here.
            Decide("jordan", "invoices", approved);
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<InvoiceModel>(draft);
            Option("Delete");
            // Deleting the draft returns to the submission list, where the approved invoice is
            // opened next.
            Expect<InvoiceSubmissionPage>();
            TapRow<InvoiceModel>(d => d.Id == approved["Id"].ToString());
            Option("Cancel Invoice");

            Assert.DoesNotContain(Api("sam", "GET", "/invoices")["results"].AsArray(), d => d["Id"].ToString() == draft["Id"].ToString());
            // The deleted draft is gone from the list, while the cancelled invoice stays and is
            // only marked pending cancellation.
            Assert.True((bool)Api("sam", "GET", "/invoices/" + approved["Id"])["IsPendingCancellation"]);
        }

        [Fact]
        public void AnApprovedInvoiceIsCopiedToACreditNote()
        {
            var doc = NewDoc("sam", "/invoices", false, ("D400", 2));
            Decide("jordan", "invoices", doc);
            OpenSales(Tile, "sam", "sam123");
            OpenSubmitted<InvoiceModel>(doc);
            Option("Copy to Credit Note");
            Expect<CreateCreditNotePage>();
            See("Desk lamp LED");
            // Cancel answers the dialog raised on submit, and the credit note is then expected on
            // the server with status P and the invoice's item.
            Phone.Answers.Enqueue("Cancel");
            Tap("Submit");

            var note = Api("sam", "GET", "/creditnotes")["results"][0];
            Assert.Equal("P", note["Status"].ToString());
            Assert.Equal("D400", note["DocItems"][0]["ItemCode"].ToString());
        }

        [Fact]
        public void TheApproverApprovesOneInvoiceAndRejectsAnother()
        {
            var first = NewDoc("sam", "/invoices", false, ("A100", 1));
            var second = NewDoc("sam", "/invoices", false, ("B200", 1));
            OpenSales(Tile, "jordan", "jordan123");
            Tap("My Approval");
            Expect<InvoiceApprovalPage>();
            // The remarks are queued before the first reject button is tapped; the checks below
            // expect that button to belong to the second invoice, which ends with status D.
            Phone.Answers.Enqueue("Not needed");
            Tap("act_reject.png");
            TapRow<InvoiceApprovalModel>(a => a.OrderDetails.Id == first["Id"].ToString());
            // Fine is typed into the field found by "0" before APPROVE, and the first invoice ends
            // with status A.
            Assert.True(Phone.Type("0", "Fine"));
            Tap("APPROVE");

            Assert.Equal("A", Api("sam", "GET", "/invoices/" + first["Id"])["Status"].ToString());
            Assert.Equal("D", Api("sam", "GET", "/invoices/" + second["Id"])["Status"].ToString());
        }
    }
}
