/*
 * Walks through the Claim area as several users, from the home shortcut or the Claim menu,
 * checking screens, alerts in PhoneHost.Log and, in the final theory, how ClaimSummaryTypeModel
 * adjusts a balance. OpenClaims restarts the phone for each user and records a log mark that
 * SeeAlert reads from. NewBatch, NewClaim, Fill and Choose build a claim form step by step: first
 * a uniquely named batch, then the form of its first claim, then picker choices made on the main
 * thread once their items have loaded. Item and Within find bound models and nested views on
 * screen.
 */
using System;
using System.IO;
using System.Linq;
using DaltaLio.Controls.Create.HR;
using DaltaLio.Host;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Views.HR.Claim;
using DaltaLio.Views.HR.Claim.Approval;
using DaltaLio.Views.HR.Claim.Create;
using DaltaLio.Views.HR.Claim.Create.BatchClaim;
using DaltaLio.Views.HR.Claim.Submission;
using Plugin.LocalNotification;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// Claims: batches, claim forms, submissions, approvals and the entitlement
    /// summary, each from the Claim menu as the person does it.
    /// </summary>
    public class ClaimTests : AppTest
    {
        /// <summary>
        /// Count of log lines when OpenClaims last ran. SeeAlert skips that many, so an alert from
        /// an earlier user's session can't satisfy a check. Tests that never call OpenClaims leave
        /// it at 0.
        /// </summary>
        int _logMark;

        void OpenClaims(string user = "sam", string password = "sam123")
        {
            // When a phone is already running it is stopped and started again, so every call
            // begins a new session. This is how a test switches from the claimant to an approver
            // and back.
            if (Phone != null)
            {
                Phone.Stop();
                Start();
            }
            // The mark is taken before LogIn, so alerts raised during login count for SeeAlert.
            // The count stays a valid offset only while earlier lines remain in the log in place.
            _logMark = PhoneHost.Log.Count;
            LogIn(user, password);
            Phone.Menu();
            Assert.True(Phone.Tap("Claim"));
            Expect<ClaimOptionPage>();
        }

        // Claim Batch Control, the add icon, name and budget, Save: back on the batch list.
        string NewBatch(string budget = "500")
        {
            // Six hex characters of a Guid make the name unique, so See and TapRow by name find
            // this batch alone.
            var name = "Batch " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.True(Phone.Tap("Claim Batch Control"));
            Expect<BatchClaimListPage>();
            Assert.True(Phone.Tap("ic_top_add.png"));
            Expect<ApplyBatchPage>();
            Phone.Type("0", name);
            Phone.Type("1", budget);
            Assert.True(Phone.Tap("Save"));
            Expect<BatchClaimListPage>();
            See(name);
            return name;
        }

        // A new batch, then Apply Claim, that batch, Add New Claim: the claim form.
        ApplyClaimAccordionView NewClaim()
        {
            var batch = NewBatch();
            // Back leaves the batch list for the page that offers Apply Claim.
            Phone.Back();
            Assert.True(Phone.Tap("Apply Claim"));
            Expect<SelectBatchPage>();
            TapRow<BatchClaimModel>(b => b.Name == batch);
            Expect<ApplyClaimWithBatchPage>();
            See(batch);
            Assert.True(Phone.Tap("btn_addnew.png"));
            var fields = Expect<ApplyClaimPage>().FindByName<StackLayout>("ClaimFieldsView");
            // The form is added to ClaimFieldsView after the page appears, so this wait must pass
            // before its first child is read.
            Assert.True(Phone.WaitFor(() => fields.Children.Count > 0));
            return (ApplyClaimAccordionView)fields.Children[0];
        }

        // What the picker's dialog does when the person taps an item (each picker sits hidden
        // under its field).
        void Choose(ApplyClaimAccordionView form, string picker, string item)
        {
            var view = form.FindByName<Picker>(picker);
            // Picker items load after the form shows, so this waits for the item. The failure
            // message names the picker and lists its current items.
            Assert.True(Phone.WaitFor(() => view.Items.Contains(item)), picker + ": " + string.Join(", ", view.Items));
            // Sets SelectedIndex on the main thread as a choice in the dialog would. Settle lets
            // dependent fields reload.
            MainThread.Invoke(() => view.SelectedIndex = view.Items.IndexOf(item));
            Phone.Settle();
        }

        void Fill(ApplyClaimAccordionView form, string category, string type, string amount)
        {
            // Category is chosen before type. Choose then waits until the type item appears in its
            // picker.
            Choose(form, "ClaimCategoryPicker", category);
            Choose(form, "ClaimTypePicker", type);
            Phone.Type("0.00", amount);
        }

        // A parking claim in a new batch, submitted or saved: back on the batch's page.
        ClaimModel Parking(string amount, string button = "Submit")
        {
            Fill(NewClaim(), "Travel", "Parking and Toll", amount);
            Assert.True(Phone.Tap(button));
            Expect<ApplyClaimWithBatchPage>();
            See(amount);
            // The claim just added is found by amount. decimal.Parse turns "33.1" into 33.1m,
            // which equals a TempAmount of 33.10 because decimals compare by value.
            return Item<ClaimModel>(c => c.TempAmount == decimal.Parse(amount));
        }

        // An outpatient claim with its clinic, illness, receipt and a picked file.
        void Outpatient(string amount)
        {
            var form = NewClaim();
            Fill(form, "Medical", "Outpatient", amount);
            Choose(form, "ClinicPicker", "Klinik Mediviron SS2");
            Choose(form, "Illness1Picker", "Influenza");
            Phone.Type("Receipt Number", "INV-77");
            // A small file is written into the data folder and its path queued in PickedFiles
            // before Attach File is tapped, so that tap takes this file.
            var file = Path.Combine(PhoneHost.DataFolder, "receipt.pdf");
            File.WriteAllText(file, "receipt");
            Xamarin.Essentials.StandIn.PickedFiles.Enqueue(file);
            Assert.True(Phone.Tap("Attach File"));
            See("receipt.pdf");
        }

        T Item<T>(Func<T, bool> which)
        {
            T found = default;
            // found is set inside the predicate, so the match from the last poll is what returns.
            // Items of every ListView are flattened and searched, and on timeout the assert shows
            // Phone.Describe().
            Assert.True(Phone.WaitFor(() => (found = Phone.Views().OfType<ListView>().SelectMany(l => l.ItemsSource.Cast<object>())
                .OfType<T>().FirstOrDefault(which)) != null), Phone.Describe());
            return found;
        }

        static bool Within(Element element, Element ancestor)
        {
            // Walks up the Parent chain, counting the element itself, so a view nested at any
            // depth under ancestor returns true.
            for (; element != null; element = element.Parent)
            {
                if (element == ancestor)
                    return true;
            }
            return false;
        }

        void SeeAlert(string text)
        {
            // Matches any alert line since the mark that contains text, not only whole messages.
            // On failure, every log line is listed.
            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Skip(_logMark).Any(l => l.StartsWith("alert") && l.Contains(text))), string.Join("\n", PhoneHost.Log));
        }

        [Fact]
        public void TheSingleClaimShortcutAppliesAClaimOfItsOwnAndMultipleGoesByABatch()
        {
            // Logs in directly without OpenClaims, so _logMark stays 0.
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            // The home shortcut's text contains a line break.
            Assert.True(Phone.Tap("Apply\nClaim"));
            Expect<ApplyClaimCountPage>();
            Assert.True(Phone.Tap("Single Claim"));
            var fields = Expect<ApplyClaimPage>().FindByName<StackLayout>("ClaimFieldsView");
            Assert.True(Phone.WaitFor(() => fields.Children.Count > 0));
            Fill((ApplyClaimAccordionView)fields.Children[0], "Travel", "Parking and Toll", "37.40");
            Assert.True(Phone.Tap("Submit"));
            // After a single claim is submitted the count page shows again, and from there
            // Multiple Claim leads to batch selection.
            Expect<ApplyClaimCountPage>();
            Assert.True(Phone.Tap("Multiple Claim"));
            Expect<SelectBatchPage>();
        }

        [Fact]
        public void BatchIsCreatedWithTheServersCodeAndRenamed()
        {
            OpenClaims();
            var name = NewBatch("1500");
            // The server's batch code is expected to start with BC, then today's two-digit year
            // and month, then a hyphen.
            See("BC" + DateTime.Today.ToString("yyMM") + "-");

            // Row 0 is expected to be the batch just saved, as its budget of 1500 is then seen on
            // the form.
            Assert.True(Phone.TapItem(0));
            Expect<ApplyBatchPage>();
            See("1500");
            Phone.Type("0", name + " renamed");
            Assert.True(Phone.Tap("Save"));
            Expect<BatchClaimListPage>();
            See(name + " renamed");
        }

        [Fact]
        public void ABatchMadeFromTheEmptyPickListShowsThereWithoutARefresh()
        {
            // Morgan is expected to have no batches, so the pick list starts empty and offers
            // Create New Batch.
            OpenClaims("morgan", "morgan123");
            Assert.True(Phone.Tap("Apply Claim"));
            Expect<SelectBatchPage>();
            Assert.True(Phone.Tap("Create New Batch"));
            Expect<ApplyBatchPage>();
            Phone.Type("0", "Site visits");
            Phone.Type("1", "400");
            Assert.True(Phone.Tap("Save"));
            // Save returns to the pick list, which must show the new batch without being reloaded.
            Expect<SelectBatchPage>();
            See("Site visits");
        }

        [Fact]
        public void PickedBatchOpensWithItsBudgetAndClaims()
        {
            OpenClaims();
            var first = NewBatch("300");
            Phone.Back();
            NewBatch("900");
            Phone.Back();

            Assert.True(Phone.Tap("Apply Claim"));
            Expect<SelectBatchPage>();
            // Two batches exist. The first is picked by name, and it must show a budget of RM 300
            // with no claims.
            TapRow<BatchClaimModel>(b => b.Name == first);
            Expect<ApplyClaimWithBatchPage>();
            See(first);
            See("RM 300");
            See("Claim List (0)");
        }

        [Fact]
        public void ClaimAppliedInABatchGoesToTheChosenVerifier()
        {
            OpenClaims();
            var form = NewClaim();
            Choose(form, "ClaimCategoryPicker", "Travel");
            // The close icon clears the category, which is checked on the form's view model.
            Assert.True(Phone.Tap("ic_close_1.png"));
            Assert.Null(form.vm.SelectedClaimCategory);
            Fill(form, "General", "Client Entertainment", "180");
            Choose(form, "ProjectPicker", "Alpha ERP rollout");
            Choose(form, "ReasonPicker", "Client meeting");
            // Waits until exactly one approver group has loaded for the chosen type, project and
            // reason.
            Assert.True(Phone.WaitFor(() => form.vm.GroupApprovers.Count == 1));
            var verifier = form.vm.GroupApprovers[0];
            // The verifier is set on the group's view model, on the main thread, rather than
            // through its picker.
            MainThread.Invoke(() => verifier.SelectedUserApprover = verifier.ApproverList.First(a => a.Name == "Alex Tan"));
            Assert.True(Phone.Tap("Submit"));

            Expect<ApplyClaimWithBatchPage>();
            See("Claim List (1)");
            See("General - Client Entertainment");
            See("Pending");
            // The only row is the claim just sent. Its details must show the project and the
            // chosen verifier.
            Assert.True(Phone.TapItem(0));
            Expect<ClaimDetailsPage>();
            See("Alpha ERP rollout");
            See("Alex Tan");
        }

        [Fact]
        public void ClaimLinesAreSavedAsDraftAndSubmittedWithTheirLookups()
        {
            OpenClaims();
            // 95.5 is typed here and later shown as 95.50, with two decimals.
            Outpatient("95.5");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<ApplyClaimWithBatchPage>();
            See("Draft");

            // Opening the draft row returns to the claim form with its clinic, illness and
            // attached file restored.
            Assert.True(Phone.TapItem(0));
            Expect<ApplyClaimPage>();
            See("Klinik Mediviron SS2");
            See("Influenza");
            See("receipt.pdf");
            Assert.True(Phone.Tap("Submit"));
            Expect<ApplyClaimWithBatchPage>();
            See("Pending");
            Assert.True(Phone.TapItem(0));
            Expect<ClaimDetailsPage>();
            // CL01 is expected on the details page, alongside the receipt number and the amount.
            See("CL01");
            See("INV-77");
            See("95.50");
        }

        [Fact]
        public void DraftIsDeleted()
        {
            OpenClaims();
            Parking("33.1", "Save as Draft");
            Assert.True(Phone.TapItem(0));
            Expect<ApplyClaimPage>();
            // The delete icon on the draft's form removes the draft and returns to the batch page,
            // where the alert is logged.
            Assert.True(Phone.Tap("ic_delete_2.png"));
            Expect<ApplyClaimWithBatchPage>();
            SeeAlert("Claim deleted.");

            Phone.Back();
            Expect<SelectBatchPage>();
            // Row 0 is expected to be that batch, now holding no claims.
            Assert.True(Phone.TapItem(0));
            Expect<ApplyClaimWithBatchPage>();
            See("Claim List (0)");
        }

        [Fact]
        public void MySubmissionListsTheClaim()
        {
            OpenClaims();
            Parking("27.4");
            // Two Backs lead from the batch page to the page offering My Submission.
            Phone.Back();
            Phone.Back();
            Assert.True(Phone.Tap("My Submission"));
            Expect<ClaimSubmissionPage>();
            // The claim is found by its amount 27.4, and its title must join category and type.
            var claim = Item<ClaimModel>(c => c.TempAmount == 27.4m);
            Assert.Equal("Travel - Parking and Toll", claim.ClaimTitle);
            See("Pending");
        }

        [Fact]
        public void DraftOpenedFromItsNotificationIsSubmittedOnItsDetails()
        {
            OpenClaims();
            var draft = Parking("64.2", "Save as Draft");

            // Simulates a notification tap whose ReturningData is the draft's Id, the separator
            // <!!> and 2. The test expects this to open that claim's details.
            MainThread.Invoke(() => NotificationCenter.Current.Tap(new NotificationRequest { ReturningData = draft.Id + "<!!>2" }));
            Expect<ClaimDetailsPage>();
            See("Draft");
            See("64.20");
            Assert.True(Phone.Tap("Submit"));
            SeeAlert("Claim submitted.");
            See("Pending");
        }

        [Fact]
        public void DraftEditedFromItsDetailsStaysInItsBatch()
        {
            OpenClaims();
            var draft = Parking("18.9", "Save as Draft");
            MainThread.Invoke(() => NotificationCenter.Current.Tap(new NotificationRequest { ReturningData = draft.Id + "<!!>2" }));
            Expect<ClaimDetailsPage>();
            // Edit Draft opens the claim form. Submit from there returns to the details page,
            // which then shows Pending.
            Assert.True(Phone.Tap("Edit Draft"));
            Expect<ApplyClaimPage>();
            See("Parking and Toll");
            Phone.Type("0.00", "19.9");
            Assert.True(Phone.Tap("Submit"));
            Expect<ClaimDetailsPage>();
            See("Pending");

            // Two Backs return to the pick list. The draft's own batch must list the edited
            // amount, so editing does not move the claim to another batch.
            Phone.Back();
            Phone.Back();
            Expect<SelectBatchPage>();
            TapRow<BatchClaimModel>(b => b.Name == draft.BatchName);
            Expect<ApplyClaimWithBatchPage>();
            See("19.90");
            See("Pending");
        }

        [Fact]
        public void ApproverApprovesFromTheList()
        {
            OpenClaims();
            Parking("51.7");

            // OpenClaims restarts the phone, so Jordan sees the claim Sam just submitted in a new
            // session.
            OpenClaims("jordan", "jordan123");
            Assert.True(Phone.Tap("My Approval"));
            Expect<ClaimApprovalPage>();
            Item<ClaimApprovalStatusModel>(a => a.ClaimDetails.Amount == 51.7m);
            // Among the approve icons, takes the one whose bound approval has amount 51.7, since
            // several rows may be listed.
            var approve = Phone.Views().OfType<ImageButton>().First(b => (b.Source as FileImageSource)?.File == "act_approve.png" &&
                ((ClaimApprovalStatusModel)b.BindingContext).ClaimDetails.Amount == 51.7m);
            // Queued before the click, so the prompt the click raises is answered with this text.
            Phone.Answers.Enqueue("Receipt checked");
            // SendClicked, run on the main thread, fires the button's Clicked as a tap would.
            MainThread.Invoke(() => ((IButtonController)approve).SendClicked());
            SeeAlert("Claim approved.");
            // The approved row must leave the list, which is checked by 51.70 no longer appearing
            // on screen.
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains("51.70")), Phone.Describe());

            OpenClaims();
            Assert.True(Phone.Tap("My Submission"));
            Expect<ClaimSubmissionPage>();
            // Back as Sam, the submitted claim's ApprovalStatus must read A.
            Assert.Equal("A", Item<ClaimModel>(c => c.TempAmount == 51.7m).ApprovalStatus);
        }

        [Fact]
        public void SeededClaimIsApprovedByJordanThenPushedBackByAlex()
        {
            OpenClaims("jordan", "jordan123");
            Assert.True(Phone.Tap("My Approval"));
            Expect<ClaimApprovalPage>();
            // DocId 231 exists before the test runs. Jordan approves it first, after which the
            // APPROVE button must disappear.
            TapRow<ClaimApprovalStatusModel>(a => a.DocId == 231);
            Expect<ClaimApprovalDetailsPage>();
            See("Parking and Toll Claim Request");
            See("Morgan Lee");
            Phone.Type("0", "Fine by me");
            Assert.True(Phone.Tap("APPROVE"));
            SeeAlert("Claim approved.");
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains("APPROVE")), Phone.Describe());

            // Alex then pushes the same claim back with a remark, after which it shows Draft.
            OpenClaims("alex", "alex123");
            Assert.True(Phone.Tap("My Approval"));
            Expect<ClaimApprovalPage>();
            TapRow<ClaimApprovalStatusModel>(a => a.DocId == 231);
            Expect<ClaimApprovalDetailsPage>();
            Phone.Type("0", "Attach the receipt");
            Assert.True(Phone.Tap("PUSH BACK"));
            SeeAlert("Claim pushed back.");
            See("Draft");
        }

        [Fact]
        public void SummaryShowsEntitlementLessWhatWasClaimed()
        {
            OpenClaims("alex", "alex123");
            Outpatient("120");
            Assert.True(Phone.Tap("Submit"));
            Expect<ApplyClaimWithBatchPage>();
            // For Alex the submitted claim is expected to show Approved at once.
            See("Approved");
            Phone.Back();
            Phone.Back();

            Assert.True(Phone.Tap("Summary"));
            Expect<ClaimSummaryPage>();
            See("Outpatient");
            // The summary must list Outpatient with the 120 claimed in parentheses and 680.00 as
            // what remains.
            See("(120");
            See("680.00");
        }

        [Fact]
        public void FormMistakesShowTheirMessageAndSendNothing()
        {
            OpenClaims();
            var form = NewClaim();
            // Each Submit below must stop at a check and show its alert: first for no category,
            // then for an outpatient claim without attachment, then for a dental amount over the
            // balance.
            Assert.True(Phone.Tap("Submit"));
            SeeAlert("Please select a Claim Category.");
            Fill(form, "Medical", "Outpatient", "40");
            Assert.True(Phone.Tap("Submit"));
            SeeAlert("Please add an attachment");
            // Fill picks again over the earlier choices on the same form.
            Fill(form, "Medical", "Dental", "350");
            Assert.True(Phone.Tap("Submit"));
            SeeAlert("The amount exceeds the Dental balance of 300.00.");

            // Confirm is queued before Back, to answer the prompt raised on leaving the form.
            Phone.Answers.Enqueue("Confirm");
            Phone.Back();
            Expect<ApplyClaimWithBatchPage>();
            Phone.Back();
            Expect<SelectBatchPage>();
            // Row 0 is expected to be that batch. Claim List (0) shows that none of the attempts
            // was saved.
            Assert.True(Phone.TapItem(0));
            Expect<ApplyClaimWithBatchPage>();
            See("Claim List (0)");
        }

        [Fact]
        public void AmountsFollowTheMileageRateAndTheDisburseType()
        {
            OpenClaims();
            var form = NewClaim();
            Choose(form, "ClaimCategoryPicker", "Travel");
            Choose(form, "ClaimTypePicker", "Mileage");
            var mileage = form.FindByName<HRCreateItemView>("MileageField");
            // Within picks the Entry nested inside MileageField. Its Text is then set on the main
            // thread.
            var entry = Phone.Views().OfType<Entry>().First(e => Within(e, mileage));
            MainThread.Invoke(() => entry.Text = "120");
            // Entering 120 gives 72, a rate of 0.60 per unit, and 72.00 is the amount listed after
            // Submit.
            See("72");
            Assert.True(Phone.Tap("Submit"));
            Expect<ApplyClaimWithBatchPage>();
            See("72.00");

            // A second claim is added to the same batch.
            Assert.True(Phone.Tap("btn_addnew.png"));
            var fields = Expect<ApplyClaimPage>().FindByName<StackLayout>("ClaimFieldsView");
            Assert.True(Phone.WaitFor(() => fields.Children.Count > 0));
            form = (ApplyClaimAccordionView)fields.Children[0];
            // Disburse type Advance is chosen before Fill fills in the rest.
            Choose(form, "DisbursePicker", "Advance");
            Fill(form, "Travel", "Parking and Toll", "300");
            Assert.True(Phone.Tap("Submit"));
            Expect<ApplyClaimWithBatchPage>();
            var advance = Item<ClaimModel>(c => c.ClaimName == "Parking and Toll");
            // For an advance, the 300 typed is expected as BudgetAmount, with Amount 0.
            Assert.Equal((0m, 300m), (advance.Amount, advance.BudgetAmount));
            See("300.00");
        }

        [Theory]
        [InlineData(200, 50, 50, 0.25)]
        [InlineData(200, -30, 0, 0)]
        [InlineData(100, 150, 150, 1)]
        [InlineData(0, 0, 0, 0)]
        public void SummaryBalanceIsClampedAndItsProgressIsTheShareLeft(decimal entitlement, decimal balance, decimal shown, decimal progress)
        {
            // Balance is set and then read back, so any adjustment is made by the model itself.
            var type = new ClaimSummaryTypeModel { Entitlement = entitlement, Balance = balance };

            // The rows expect the following: a negative balance shows as 0; a balance above
            // entitlement is kept (150 of 100) but progress is capped at 1; otherwise progress is
            // balance over entitlement (50 of 200 gives 0.25); and an entitlement of 0 gives
            // progress 0.
            Assert.Equal((shown, progress), (type.Balance, type.BalanceProgress));
        }
    }
}
