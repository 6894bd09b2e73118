/*
 * Tests the purchase requisition screens the same way: requisitions are seeded through the
 * /purchases API by NewRequisition, opened through the submission list by OpenRequisition, acted
 * on in the UI, and then read back from the API. The submission list has Open and Closed tabs plus
 * a search box and a reusable filter page. The approval list lets an approver reject from a row
 * icon or open a requisition and approve it. The tab test records decisions from two approver
 * accounts before it expects a requisition under Closed.
 */
using System.Linq;
using System.Text.Json.Nodes;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Views.Filter;
using DaltaLio.Views.Sales.PurchaseRequisition;
using DaltaLio.Views.Sales.PurchaseRequisition.Approval;
using DaltaLio.Views.Sales.PurchaseRequisition.Create;
using DaltaLio.Views.Sales.PurchaseRequisition.Submission;
using DaltaLio.Views.Sales.SalesItems;
using Xamarin.Forms;
using Xunit;

namespace DaltaLio.Tests
{
    public class PurchaseRequisitionTests : SalesDocumentTest
    {
        const string Tile = "ic_sales_pr_2x.png";

        /// <summary>
        /// Builds the request body by string concatenation: IsDraft becomes the literal true or
        /// false and qty is spliced in as a bare number, so qty 3 yields one C300 line with Qty 3
        /// at unit price 140.
        /// </summary>
        static JsonNode NewRequisition(string user, bool draft, int qty = 2) =>
            Api(user, "POST", "/purchases", "{\"IsDraft\":" + (draft ? "true" : "false") +
                ",\"DocItems\":[{\"ItemCode\":\"C300\",\"ItemName\":\"Monitor arm, dual\",\"Qty\":" + qty + ",\"UnitPrice\":140}]}");

        /// <summary>
        /// Expects to start on the option page and ends on the details page of the given
        /// requisition.
        /// </summary>
        void OpenRequisition(JsonNode doc)
        {
            Tap("My Submission");
            Expect<PurchaseRequisitionSubmissionPage>();
            TapRow<PurchaseRequisitionSubmissionModel>(p => p.Id == doc["Id"].ToString());
            Expect<PurchaseRequisitionDetailsPage>();
        }

        [Fact]
        public void ARequisitionIsCreatedWithItemLinesAndSubmitted()
        {
            OpenSales(Tile, "sam", "sam123");
            Tap("Create PR");
            Expect<CreatePurchaseRequisitionPage>();
            Tap("Create New Item");
            Expect<SalesItemsListPage>();
            // List rows 0 and 3 pair with quantity entries 1 and 4 to give the A100:2 and D400:5
            // lines asserted below.
            Assert.True(Phone.TapItem(0));
            Assert.True(Phone.Type("1", "2"));
            Assert.True(Phone.TapItem(3));
            Assert.True(Phone.Type("4", "5"));
            Tap("ADD SELECTED");
            Expect<CreatePurchaseRequisitionPage>();
            See("Desk lamp LED");
            Tap("Submit");

            Expect<PurchaseRequisitionDetailsPage>();
            // Only the open submissions are read, and index 0 is taken as the requisition just
            // submitted.
            var doc = Api("sam", "GET", "/purchases/submissions?documentStatus=open")["results"][0];
            Assert.Equal("P", doc["Status"].ToString());
            // Qty comes back as a decimal and is cast to int, so 2.0 compares as A100:2.
            Assert.Equal(new[] { "A100:2", "D400:5" }, doc["DocItems"].AsArray().Select(l => l["ItemCode"] + ":" + (int)(decimal)l["Qty"]));
            // The server field for the requisition number is docNum, unlike the DocumentNo used
            // for proforma invoices.
            See(doc["docNum"].ToString());
            See("Desk lamp LED");
            Phone.Back();
            Expect<PurchaseRequisitionOptionPage>();
        }

        [Fact]
        public void ADraftIsEditedAndSavedWithTheNewQuantity()
        {
            var draft = NewRequisition("sam", true);
            OpenSales(Tile, "sam", "sam123");
            OpenRequisition(draft);
            Option("Edit");
            Expect<CreatePurchaseRequisitionPage>();
            Tap("btn_edit.png");
            Expect<CreatePurchaseRequisitionItemPage>();
            // Entry 1 on the item page is the quantity, which gives the Qty of 9 checked after
            // saving.
            Assert.True(Phone.Type("1", "9"));
            Tap("Save");
            Tap("Save as Draft");

            Expect<PurchaseRequisitionDetailsPage>();
            var saved = Api("sam", "GET", "/purchases/" + draft["Id"]);
            Assert.Equal("X", saved["Status"].ToString());
            Assert.Equal(9m, (decimal)saved["DocItems"][0]["Qty"]);
        }

        [Fact]
        public void DuplicatingARequisitionSavesACopyAsANewDraft()
        {
            var doc = NewRequisition("sam", false, 3);
            OpenSales(Tile, "sam", "sam123");
            OpenRequisition(doc);
            Option("Duplicate");
            Expect<CreatePurchaseRequisitionPage>();
            Phone.Answers.Enqueue("Cancel");
            Tap("Save as Draft");

            // Duplicate copies the source's quantity, so the new draft must carry Qty 3.
            var copy = Api("sam", "GET", "/purchases/submissions?documentStatus=open")["results"][0];
            Assert.NotEqual(doc["Id"].ToString(), copy["Id"].ToString());
            Assert.Equal("X", copy["Status"].ToString());
            Assert.Equal(3m, (decimal)copy["DocItems"][0]["Qty"]);
        }

        [Fact]
        public void MyRequisitionsAreSplitIntoOpenAndClosedAndCanBeSearchedAndFiltered()
        {
            // Seeds one draft, one pending requisition, and one that two approver accounts both
            // decide on, so each is expected under a known tab.
            var draft = NewRequisition("morgan", true);
            var pending = NewRequisition("morgan", false);
            var approved = NewRequisition("morgan", false);
            Decide("jordan", "purchases", approved);
            Decide("alex", "purchases", approved);
            OpenSales(Tile, "morgan", "morgan123");
            Tap("My Submission");
            Expect<PurchaseRequisitionSubmissionPage>();
            See(draft["docNum"].ToString());
            See(pending["docNum"].ToString());
            // The approved requisition must appear only under Closed, while the draft and the
            // pending one stay under Open.
            Assert.DoesNotContain(approved["docNum"].ToString(), Phone.Describe());

            Tap("Closed");
            See(approved["docNum"].ToString());
            Assert.DoesNotContain(pending["docNum"].ToString(), Phone.Describe());

            Tap("Open");
            // Searching by the pending number must narrow the Open list until the draft's number
            // disappears; the screen dump serves as the failure message.
            Assert.True(Phone.Type("Search REF / PR No.", pending["docNum"].ToString()));
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains(draft["docNum"].ToString())), Phone.Describe());
            See(pending["docNum"].ToString());

            // Clearing the search brings the draft back before the filter is tried.
            Tap("ic_close_1.png");
            See(draft["docNum"].ToString());
            Tap("ic_top_filter.png");
            Expect<ReusableFilterPage>();
            TapRow<Models.Filter.FilterModel>(f => f.FilterTitle == "Draft");
            Tap("OK");
            // After the Draft filter row is chosen and OK is tapped, the list must drop the draft
            // but still show the pending requisition.
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains(draft["docNum"].ToString())), Phone.Describe());
            See(pending["docNum"].ToString());
        }

        [Fact]
        public void DetailsShowTheLinesAndEachLineOpens()
        {
            var doc = NewRequisition("sam", false, 4);
            OpenSales(Tile, "sam", "sam123");
            OpenRequisition(doc);

            See("Monitor arm, dual");
            Tap("Monitor arm, dual");
            Expect<PurchaseRequisitionItemDetails>();
            See("(ST#C300)");
            // 4 is the quantity the requisition was seeded with.
            See("4");
        }

        [Fact]
        public void SubmittingADraftSendsItForApproval()
        {
            var draft = NewRequisition("sam", true);
            OpenSales(Tile, "sam", "sam123");
            OpenRequisition(draft);
            Tap("Submit");

            See("Pending");
            Assert.Equal("P", Api("sam", "GET", "/purchases/" + draft["Id"])["Status"].ToString());
        }

        [Fact]
        public void DeletingADraftRemovesIt()
        {
            var draft = NewRequisition("sam", true);
            OpenSales(Tile, "sam", "sam123");
            OpenRequisition(draft);
            Option("Delete");

            Expect<PurchaseRequisitionSubmissionPage>();
            // Checked on the server across all submissions, not only the open ones, and then on
            // screen.
            Assert.DoesNotContain(Api("sam", "GET", "/purchases/submissions")["results"].AsArray(), d => d["Id"].ToString() == draft["Id"].ToString());
            Assert.DoesNotContain(draft["docNum"].ToString(), Phone.Describe());
        }

        [Fact]
        public void TheApproverApprovesOneRequisitionAndRejectsAnother()
        {
            var first = NewRequisition("sam", false);
            var second = NewRequisition("sam", false);
            OpenSales(Tile, "jordan", "jordan123");
            Tap("My Approval");
            Expect<PurchaseRequisitionApprovalPage>();
            // Queued before the reject tap so the reason prompt is answered.
            Phone.Answers.Enqueue("Not needed");
            Tap("act_reject.png");
            TapRow<PurchaseRequisitionApprovalModel>(a => a.PRDetails.Id == first["Id"].ToString());
            // Opening a row here leads to the requisition details page, where entry 0 takes the
            // remark.
            Expect<PurchaseRequisitionDetailsPage>();
            Assert.True(Phone.Type("0", "Fine"));
            Tap("APPROVE");

            // Read back as the submitter: the opened requisition is approved, and the other one,
            // rejected from its row icon, has status D.
            Assert.Equal("A", Api("sam", "GET", "/purchases/" + first["Id"])["Status"].ToString());
            Assert.Equal("D", Api("sam", "GET", "/purchases/" + second["Id"])["Status"].ToString());
        }
    }
}
