/*
 * Drives leave and leave-in-lieu from both sides. sam applies, saves drafts, edits, submits,
 * cancels and deletes; jordan approves or rejects from the list and from the details; alex checks
 * balances. Helpers open the right menu, fill the forms through the phone host and find a
 * submission by its text. The tests then check both the screen and what LeaveRepository reads back
 * from the server. Most leave days come from Workday with offsets three apart, and pickers that
 * open only on a device are set on the view model through OnPhone.
 */
using System;
using System.IO;
using System.Linq;
using DaltaLio.Models.HR.Leave;
using DaltaLio.ViewModels.HR.Leave.Create;
using DaltaLio.Views.General.Workforce.Selection;
using DaltaLio.Views.HR.Leave;
using DaltaLio.Views.HR.Leave.Create;
using DaltaLio.Views.HR.Leave.Submission;
using Xamarin.Essentials;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// The leave jobs as sam (approved by jordan) does them. Each test takes leave on its own
    /// working days, so no two tests clash on the shared backend.
    /// </summary>
    public class LeaveTests : AppTest
    {
        /// <summary>
        /// Rolls forward past Saturday and Sunday: if today plus 30 is a Saturday, the result is
        /// two days later, a Monday. A day moves by at most two, so offsets three apart never give
        /// the same day.
        /// </summary>
        static DateTime Workday(int daysAhead)
        {
            var day = DateTime.Today.AddDays(daysAhead);
            while (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)
                day = day.AddDays(1);
            return day;
        }

        static string TempFile(string name)
        {
            // All files share one folder under the system temp path; creating it first lets the
            // write succeed on a fresh machine, and a second call with the same name overwrites
            // the file.
            var path = Path.Combine(Path.GetTempPath(), "daltalio-tests", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The content only needs to be some text; the name carries the extension that the
            // pickers pass on.
            File.WriteAllText(path, "scan of " + name);
            return path;
        }

        /// <summary>
        /// Sees a label showing exactly that text, e.g. a status.
        /// </summary>
        void SeeLine(string text)
        {
            // The newline and indent around the text make it match a whole label line of the
            // screen description, so "Pending" does not match inside longer text.
            See("\n  " + text + "\n");
        }

        /// <summary>
        /// What the person chooses in a picker that opens only on a device, set on the form's view
        /// model on the phone's main thread.
        /// </summary>
        static void OnPhone(Action choice)
        {
            // Host.MainThread runs the setter, so the property-changed work it triggers happens on
            // the main thread, as it would on a device.
            Host.MainThread.Invoke(choice);
        }

        void OpenAbsence(string user = "sam", string password = "sam123")
        {
            LogIn(user, password);
            Assert.True(Phone.Tap("Absence"));
            Expect<LeaveOptionPage>();
        }

        /// <summary>
        /// Opens Apply Leave from the Absence page and fills a one-day leave of the default type
        /// (Annual Leave) with a comment; each date is picked in the dialog its label opens.
        /// </summary>
        ApplyLeaveViewModel FillLeave(DateTime day, string comment, string shortcut = "Apply Leave")
        {
            // The shortcut parameter lets the SELSAVIK home tile "Apply\nLeave" reuse this helper.
            Assert.True(Phone.Tap(shortcut));
            var form = (ApplyLeaveViewModel)Expect<ApplyLeavePage>().BindingContext;
            // Waits until the form has chosen "AL" and loaded its reasons before any date is
            // touched.
            Assert.True(Phone.WaitFor(() => form.LeaveType?.LeaveType == "AL" && form.LeaveReason != null));
            // The start date (which moves the end date along), its duration, then the end date.
            Assert.True(Phone.Tap("fromDateLabel") && Phone.SetDate(0, day));
            // A one-day leave on a working day must count as 1 after each date is set.
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 1));
            Assert.True(Phone.Tap("toDateLabel") && Phone.SetDate(0, day));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 1));
            Assert.True(Phone.Type("Input Comment", comment));
            // Each change asks the server for the duration again; the answers may come in any order.
            Phone.Settle();
            return form;
        }

        /// <summary>
        /// Taps the application with that comment (or lieu reason) on My Submission.
        /// </summary>
        void TapSubmission(string comment)
        {
            var list = Expect<LeaveSubmissionPage>();
            var items = ((ViewModels.HR.Leave.Submission.LeaveSubmissionViewModel)list.BindingContext).Items;
            // Matching on Reason as well covers lieu applications, whose text is their reason;
            // Describe explains a failure.
            Assert.True(Phone.WaitFor(() => items.Any(i => i.AdditionalComment == comment || i.Reason == comment)), Phone.Describe());
            // The index comes from the same list the wait just checked, so it points at the row
            // whose text matched.
            Assert.True(Phone.TapItem(items.ToList().FindIndex(i => i.AdditionalComment == comment || i.Reason == comment)));
        }

        /// <summary>
        /// Opens Apply Leave-in-Lieu from the SELSAVIK home shortcuts (the DaltaLio floating menu
        /// hides it) and fills the replacement day and reason.
        /// </summary>
        ApplyLeaveLieuViewModel FillLieu(string days, string reason)
        {
            Assert.True(Phone.Tap("Apply\nLeave-in-Lieu"));
            var form = (ApplyLeaveLieuViewModel)Expect<ApplyLeaveLieuPage>().BindingContext;
            // The worked day is ten days back, moved onto a weekday; later checks compare the
            // saved WorkingDate with the same call.
            Assert.True(Phone.SetDate(0, Workday(-10)));
            Assert.True(Phone.Type("Replacement Day", days));
            Assert.True(Phone.Type("Reason", reason));
            return form;
        }

        /// <summary>
        /// sam submits a leave and a leave-in-lieu from the SELSAVIK home shortcuts, then jordan,
        /// his approver, opens My Approval; the leave is the newest request there.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<LeaveApprovalStatusModel> RequestThenOpenApprovals(DateTime day, string text)
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            // The lieu goes in first and the leave second, so the leave is the newest request and
            // comes first on jordan's list.
            foreach (var shortcut in new[] { "Apply\nLeave-in-Lieu", "Apply\nLeave" })
            {
                if (shortcut.EndsWith("Lieu"))
                    FillLieu("1", text);
                else
                    FillLeave(day, text, shortcut);
                // Queued so that the dialog raised after Submit is answered with Cancel and the
                // app returns to the SELSAVIK dashboard.
                Phone.Answers.Enqueue("Cancel");
                Assert.True(Phone.Tap("Submit"));
                Expect<Views.General.Dashboard.SelsaVik.WCDashboardPage>();
            }
            // The app is stopped and started again so that jordan logs in to a new session.
            Phone.Stop();
            Start();
            OpenAbsence("jordan", "jordan123");
            Assert.True(Phone.Tap("My Approval"));
            var items = ((ViewModels.HR.Leave.Approval.LeaveApprovalViewModel)Expect<Views.HR.Leave.Approval.LeaveApprovalListPage>().BindingContext).Items;
            // Waits for the leave at index 0 and the lieu at index 1, the order that the callers
            // rely on.
            Assert.True(Phone.WaitFor(() => items.Count >= 2 && items[0].LeaveDetails.AdditionalComment == text && items[1].LeaveDetails.Reason == text));
            return items;
        }

        void OpenSelsaVikSubmissions()
        {
            Assert.True(Phone.Tap("HR"));
            Expect<Views.HR.HRHomePage>();
            Assert.True(Phone.Tap("Leave"));
            Expect<LeaveOptionPage>();
            Assert.True(Phone.Tap("My Submission"));
        }

        [Fact]
        public void AppliedLeaveWithReliefStaffAndAttachmentsWaitsForItsApprover()
        {
            OpenAbsence();
            var day = Workday(30);
            var form = FillLeave(day, "Family trip");
            Assert.True(Phone.Tap("Relief Staff"));
            Expect<StaffListSelectionPage>();
            // The staff member at index 1 is expected to be Jordan Blake, which the form then
            // shows.
            Assert.True(Phone.TapItem(1));
            Expect<ApplyLeavePage>();
            See("Jordan Blake");
            // Each file is queued before the tap that asks for it, so the camera and the file
            // picker return these paths.
            StandIn.CameraPhotos.Enqueue(TempFile("ticket.png"));
            Assert.True(Phone.Tap("Take Photo"));
            StandIn.PickedFiles.Enqueue(TempFile("itinerary.pdf"));
            Assert.True(Phone.Tap("Attach File"));
            // With two attachments, the form shows one of them plus "+1 More".
            See("+1 More");

            // Clinics and illnesses load separately; the wait keeps the indexes below from hitting
            // an empty list.
            Assert.True(Phone.WaitFor(() => form.Clinics.Count > 0 && form.Illnesses.Count > 0));
            OnPhone(() => form.SelectedClinic = form.Clinics[1]);
            OnPhone(() => form.SelectedIllness = form.Illnesses[0]);

            Assert.True(Phone.Tap("Submit"));

            var details = Expect<LeaveDetailsPage>();
            SeeLine("Pending");
            See($"{day:MMM d, yyyy}");
            See("Jordan Blake");
            var leave = ((ViewModels.HR.Leave.Submission.LeaveDetailViewModel)details.BindingContext).LeaveModel;
            // Both attachments must have a file URL once the leave is submitted.
            Assert.Equal(2, leave.AttachmentList.Count(a => a.FileUrl != ""));
            Assert.Contains(leave.AttachmentList, a => a.FileName == "itinerary.pdf");
            Assert.Equal(1, leave.Duration);
            // Clinics[1] and Illnesses[0] are expected to be stored as "CL02" and "FLU".
            Assert.Equal(("CL02", "FLU"), (leave.ClinicType, leave.Illness));
        }

        [Fact]
        public void ALeaveDraftReopensFromMySubmissionToBeEditedAndDeleted()
        {
            OpenAbsence();
            FillLeave(Workday(33), "Draft to edit");
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<LeaveOptionPage>();

            Assert.True(Phone.Tap("My Submission"));
            TapSubmission("Draft to edit");
            var form = (ApplyLeaveViewModel)Expect<ApplyLeavePage>().BindingContext;
            // The reopened draft must have loaded both its comment and its start date before it is
            // edited.
            Assert.True(Phone.WaitFor(() => form.AdditionalComment == "Draft to edit" && form.LeaveStartDate == Workday(33)));
            Phone.Type("Input Comment", "Draft edited");
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            var list = Expect<LeaveSubmissionPage>();
            // The list must show the edited application as a draft.
            SeeLine("Draft");

            TapSubmission("Draft edited");
            Expect<ApplyLeavePage>();
            See("Draft edited");
            // The delete icon on the reopened draft removes it and returns to the list.
            Assert.True(Phone.Tap("ic_delete_2.png"));
            Expect<LeaveSubmissionPage>();
            var items = ((ViewModels.HR.Leave.Submission.LeaveSubmissionViewModel)list.BindingContext).Items;
            Assert.True(Phone.WaitFor(() => !items.Any(i => i.AdditionalComment == "Draft edited")));
            // The whole log is joined so that the delete dialog can be found as a substring.
            Assert.Contains("alert Delete Draft", string.Join("\n", Host.PhoneHost.Log));
        }

        [Fact]
        public void MySubmissionFiltersByStatusAndDate()
        {
            OpenAbsence();
            FillLeave(Workday(36), "Filtered pending");
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Submit"));
            Expect<LeaveOptionPage>();
            FillLeave(Workday(39), "Filtered draft");
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<LeaveOptionPage>();
            Assert.True(Phone.Tap("My Submission"));
            var list = Expect<LeaveSubmissionPage>();
            var items = ((ViewModels.HR.Leave.Submission.LeaveSubmissionViewModel)list.BindingContext).Items;
            Assert.True(Phone.WaitFor(() => items.Any(i => i.AdditionalComment == "Filtered pending")));

            Assert.True(Phone.Tap(""));
            Expect<Views.Filter.ReusableFilterPage>();
            // Toggling the options at 0, 1, 2 and 4 is expected to leave only drafts, as the next
            // wait checks.
            foreach (var status in new[] { 0, 1, 2, 4 })
                Assert.True(Phone.TapItem(status));
            Assert.True(Phone.Tap("OK"));
            Expect<LeaveSubmissionPage>();
            Assert.True(Phone.WaitFor(() => items.Count > 0 && items.All(i => i.StatusCode == Helpers.Enums.StatusEnum.ApprovalStatusEnum.DRAFT)));
            Assert.Contains(items, i => i.AdditionalComment == "Filtered draft");
            Assert.DoesNotContain(items, i => i.AdditionalComment == "Filtered pending");

            // A date of tomorrow in the first picker is expected to drop the draft as well.
            Assert.True(Phone.SetDate(0, DateTime.Today.AddDays(1)));
            Assert.True(Phone.WaitFor(() => !items.Any(i => i.AdditionalComment == "Filtered draft")));
        }

        [Fact]
        public void ADraftIsSubmittedFromItsDetailsWithItsAttachmentAndApprovalProgress()
        {
            OpenAbsence();
            var form = FillLeave(Workday(42), "Draft with a letter");
            // Clinics must be loaded before one is chosen; index 0 is later shown as "CL01".
            Assert.True(Phone.WaitFor(() => form.Clinics.Count > 0));
            OnPhone(() => form.SelectedClinic = form.Clinics[0]);
            StandIn.PickedFiles.Enqueue(TempFile("letter.pdf"));
            Assert.True(Phone.Tap("Attach File"));
            // No answer is queued here, and the test expects the draft's details page to open.
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<LeaveDetailsPage>();
            SeeLine("Draft");
            See("letter.pdf");

            // Submitting from the details page must make the draft pending and show its first
            // approval level, the approver, the attachment and the clinic.
            Assert.True(Phone.Tap("Submit"));

            SeeLine("Pending");
            See("Level 1");
            See("Jordan Blake");
            See("letter.pdf");
            See("CL01");
            Phone.Back();
            FillLeave(Workday(45), "Draft to drop");
            Assert.True(Phone.Tap("Save as Draft"));
            var details = Expect<LeaveDetailsPage>();
            var id = ((ViewModels.HR.Leave.Submission.LeaveDetailViewModel)details.BindingContext).LeaveModel.Id;
            Assert.True(Phone.Tap("ic_delete_2.png"));
            Expect<LeaveOptionPage>();
            // Reading the deleted draft from the server must fail; GetAwaiter().GetResult()
            // rethrows the original exception rather than an AggregateException, so its message
            // can be checked.
            var error = Assert.ThrowsAny<Exception>(() => new Repository.HR.LeaveRepository().GetLeaveApplicationDetails(id).GetAwaiter().GetResult());
            Assert.Contains("was not found", error.Message);
        }

        [Fact]
        public void APendingLeaveIsCancelledFromItsDetails()
        {
            OpenAbsence();
            FillLeave(Workday(48), "Plans changed");
            Assert.True(Phone.Tap("Submit"));
            Expect<LeaveDetailsPage>();
            SeeLine("Pending");

            Assert.True(Phone.Tap("Cancel Leave"));

            SeeLine("Cancelled");
            // After cancelling, the Cancel Leave button must be gone.
            Assert.DoesNotContain("Cancel Leave", Phone.Describe());
        }

        [Fact]
        public void LeaveInLieuIsAppliedAndItsBalanceGrowsOnceApproved()
        {
            // alex's lieu applications are expected to be approved at once, so the balance grows
            // without an approver.
            LogIn("alex", "alex123", CustomerEnumType.SELSAVIK);
            var form = FillLieu("1.5", "Weekend stock take");
            // Balance is text, and an empty value means it has not loaded yet.
            Assert.True(Phone.WaitFor(() => form.Balance != ""));
            var before = decimal.Parse(form.Balance);

            Assert.True(Phone.Tap("Submit"));

            Expect<LeaveLieuDetailsPage>();
            See("Weekend stock take");
            SeeLine("Approved");
            Phone.Back();
            Assert.True(Phone.Tap("Apply\nLeave-in-Lieu"));
            form = (ApplyLeaveLieuViewModel)Expect<ApplyLeaveLieuPage>().BindingContext;
            // The balance is compared as text with two decimals: a balance of 2.00 before must
            // read "3.50" after 1.5 days. The failure message shows the actual value.
            Assert.True(Phone.WaitFor(() => form.Balance == (before + 1.5m).ToString("0.00")), form.Balance);
        }

        [Fact]
        public void ALieuDraftReopensFromMySubmissionToBeEditedAndDeleted()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            FillLieu("1", "Lieu draft");
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<Views.General.Dashboard.SelsaVik.WCDashboardPage>();
            OpenSelsaVikSubmissions();
            TapSubmission("Lieu draft");

            var form = (ApplyLeaveLieuViewModel)Expect<ApplyLeaveLieuPage>().BindingContext;
            // WorkingDate is compared with the same Workday(-10) that the draft was saved with.
            Assert.True(Phone.WaitFor(() => form.ReplacementDay == "1" && form.WorkingDate == Workday(-10)));
            Phone.Type("Replacement Day", "0.5");
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            var items = ((ViewModels.HR.Leave.Submission.LeaveSubmissionViewModel)Expect<LeaveSubmissionPage>().BindingContext).Items;
            // Saving 0.5 replacement days must show a duration of 0.5 on the list row.
            Assert.True(Phone.WaitFor(() => items.Any(i => i.Reason == "Lieu draft" && i.Duration == 0.5)));

            TapSubmission("Lieu draft");
            Expect<ApplyLeaveLieuPage>();
            Assert.True(Phone.Tap("ic_delete_2.png"));
            Expect<LeaveSubmissionPage>();
            Assert.True(Phone.WaitFor(() => !items.Any(i => i.Reason == "Lieu draft")));
        }

        [Fact]
        public void ALieuDraftIsSubmittedThenCancelledFromItsDetails()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            FillLieu("1", "Lieu to submit");
            // No answer is queued, and the test expects the lieu details page to open.
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<LeaveLieuDetailsPage>();
            SeeLine("Draft");
            See("Lieu to submit");

            Assert.True(Phone.Tap("Submit"));
            SeeLine("Pending");
            See("Jordan Blake");

            Assert.True(Phone.Tap("Cancel Leave"));
            SeeLine("Cancelled");

            Phone.Back();
            FillLieu("1", "Lieu to drop");
            Assert.True(Phone.Tap("Save as Draft"));
            var details = Expect<LeaveLieuDetailsPage>();
            // The lieu details use their own view model type, so the Id is read through it.
            var id = ((ViewModels.HR.Leave.Submission.LeaveLiueDetailViewModel)details.BindingContext).LeaveModel.Id;
            Assert.True(Phone.Tap("ic_delete_2.png"));
            // Deleting a lieu draft returns to the SELSAVIK dashboard rather than to a list.
            Expect<Views.General.Dashboard.SelsaVik.WCDashboardPage>();
            var error = Assert.ThrowsAny<Exception>(() => new Repository.HR.LeaveRepository().GetLeaveLieuApplicationDetails(id).GetAwaiter().GetResult());
            Assert.Contains("was not found", error.Message);
        }

        [Fact]
        public void TheApproverRejectsALeaveAndApprovesALieuFromTheListWithTheRemarksTyped()
        {
            var items = RequestThenOpenApprovals(Workday(51), "Listed for approval");
            // The Ids are kept now because the rows leave the list once they are decided.
            var leave = items[0].LeaveDetails.Id;
            var lieu = items[1].LeaveDetails.Id;

            // The queued text becomes the rejection remark, and the reject icon tapped acts on the
            // leave at index 0.
            Phone.Answers.Enqueue("Not that week");
            Assert.True(Phone.Tap("act_reject.png"));
            // After the rejection the lieu moves up to index 0, so the approve icon tapped next
            // acts on it.
            Assert.True(Phone.WaitFor(() => items.Count > 0 && items[0].LeaveDetails.Id == lieu));
            Phone.Answers.Enqueue("Thanks for the weekend");
            Assert.True(Phone.Tap("act_approve.png"));
            Assert.True(Phone.WaitFor(() => !items.Any(i => i.LeaveDetails.Id == lieu)));

            var repository = new Repository.HR.LeaveRepository();
            // .Result blocks until the repository answers; ApprovalStatusList[0] holds the remark
            // of the first approval step.
            var rejected = repository.GetLeaveApplicationDetails(leave).Result.Data;
            var approved = repository.GetLeaveLieuApplicationDetails(lieu).Result.Data;
            Assert.Equal(("D", "Not that week"), (rejected.ApprovalStatus, rejected.ApprovalStatusList[0].Remarks));
            Assert.Equal(("A", "Thanks for the weekend"), (approved.ApprovalStatus, approved.ApprovalStatusList[0].Remarks));
        }

        [Fact]
        public void TheApproverApprovesALeaveAndRejectsALieuFromTheirDetails()
        {
            var items = RequestThenOpenApprovals(Workday(54), "Opened for approval");

            // Row 0 is the leave; its details page takes the remark in its first entry box before
            // APPROVE.
            Assert.True(Phone.TapItem(0));
            Expect<LeaveDetailsPage>();
            Assert.True(Phone.Type("0", "Approved on the details page"));
            Assert.True(Phone.Tap("APPROVE"));
            SeeLine("Approved");
            See("Approved on the details page");
            Phone.Back();

            // Once approved, the leave leaves the list and the lieu becomes row 0.
            Assert.True(Phone.WaitFor(() => items.Count > 0 && items[0].LeaveDetails.Reason == "Opened for approval"));
            Assert.True(Phone.TapItem(0));
            Expect<LeaveLieuDetailsPage>();
            Assert.True(Phone.Type("0", "No overtime on record"));
            Assert.True(Phone.Tap("REJECT"));
            SeeLine("Rejected");
        }

        [Fact]
        public void LeaveBalancesAreTheEntitlementLessTheLeaveTakenAndOneTypeShowsItsHistory()
        {
            OpenAbsence("alex", "alex123");
            Assert.True(Phone.Tap("Leave Summary"));
            var summaries = ((ViewModels.HR.Leave.LeaveBalanceViewModel)Expect<LeaveBalancePage>().BindingContext).LeaveSummaries;
            // The "ML" row is read before the new leave so that the later values can be compared
            // with it.
            Assert.True(Phone.WaitFor(() => summaries.Any(t => t.LeaveType == "ML")));
            var before = summaries.First(t => t.LeaveType == "ML");
            Phone.Back();
            Assert.True(Phone.Tap("Apply Leave"));
            var form = (ApplyLeaveViewModel)Expect<ApplyLeavePage>().BindingContext;
            Assert.True(Phone.WaitFor(() => form.LeaveTypes.Count > 0));
            // Only the type changes on this form, and the test expects it to give one day before
            // submitting.
            OnPhone(() => form.LeaveType = form.LeaveTypes.First(t => t.LeaveType == "ML"));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 1));
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Submit"));
            Expect<LeaveOptionPage>();

            Assert.True(Phone.Tap("Leave Summary"));
            summaries = ((ViewModels.HR.Leave.LeaveBalanceViewModel)Expect<LeaveBalancePage>().BindingContext).LeaveSummaries;
            Assert.True(Phone.WaitFor(() => summaries.Any(t => t.LeaveType == "ML")));
            var after = summaries.First(t => t.LeaveType == "ML");
            // Taken rises by one and Balance falls by one; for example, an entitlement of 60 with
            // 5 taken shows 55, then 54 after this leave.
            Assert.Equal((before.Taken + 1, before.Balance - 1), (after.Taken, after.Balance));
            See($"{after.Balance} remaining");

            Assert.True(Phone.TapItem(summaries.IndexOf(after)));
            Expect<LeaveSummaryListPage>();
            See("Maternity Leave");
            See($"({after.Taken})");
            // The history page must show the balance as Entitlement less Taken, in its own label
            // layout.
            See($"  BALANCE\n  {after.Entitlement - after.Taken}\n");
        }

        [Fact]
        public void LeaveCountsWorkingDaysAndMayBeHalfADayOnlyForOneDayOfATypeThatAllowsIt()
        {
            OpenAbsence();
            // The first Friday at least 63 days ahead, so the range set below crosses a weekend.
            var friday = DateTime.Today.AddDays(63);
            while (friday.DayOfWeek != DayOfWeek.Friday)
                friday = friday.AddDays(1);
            var form = FillLeave(friday, "Long weekend");
            // A one-day "AL" leave allows half a day, but the half-day indicator stays off until
            // the toggle is used.
            Assert.True(Phone.WaitFor(() => form.IsHalfDayAllowed));
            Assert.False(form.IsHalfDayIndicatorAllowed);

            // The first toggle halves the duration to 0.5, and the second restores 1.
            OnPhone(() => form.ToggleHalfDayCommand.Execute(null));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 0.5m && form.IsHalfDayIndicatorAllowed));
            OnPhone(() => form.ToggleHalfDayCommand.Execute(null));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 1));
            // Friday to Monday is four calendar days but two working days, and a leave of more
            // than one day may not be half a day.
            OnPhone(() => form.LeaveEndDate = friday.AddDays(3));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 2 && !form.IsHalfDayAllowed));

            // The test expects "ML" to count all four calendar days and "SL" to count only the two
            // working days.
            OnPhone(() => form.LeaveType = form.LeaveTypes.First(t => t.LeaveType == "ML"));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 4));
            OnPhone(() => form.LeaveType = form.LeaveTypes.First(t => t.LeaveType == "SL"));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 2));
            // Back at one day, "SL" still does not allow half a day, while "AL" does again.
            OnPhone(() => form.LeaveEndDate = friday);
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 1));
            Assert.False(form.IsHalfDayAllowed);
            OnPhone(() => form.LeaveType = form.LeaveTypes.First(t => t.LeaveType == "AL"));
            Assert.True(Phone.WaitFor(() => form.IsHalfDayAllowed));
            // Both ends are set in one statement so the range stays a single day; the test expects
            // that day to count 0.
            OnPhone(() => form.LeaveStartDate = form.LeaveEndDate = DateTime.Today.AddDays(10));
            Assert.True(Phone.WaitFor(() => form.DurationTaken == 0));
        }

        [Fact]
        public void MistakesTheFormsCheckShowTheirMessageAndSendNothing()
        {
            OpenAbsence();
            var mine = new Repository.HR.LeaveRepository();
            // Counts sam's submissions before the mistakes; pageSize=1000 lets one page hold them
            // all.
            var sent = mine.GetLeaveSubmissions("pageSize=1000").Result.RecordCount;
            var form = FillLeave(Workday(66), "Flu");
            // With "SL", Submit must stop at the attachment message.
            OnPhone(() => form.LeaveType = form.LeaveTypes.First(t => t.LeaveType == "SL"));
            Assert.True(Phone.Tap("Submit"));
            Assert.True(Phone.WaitFor(() => Host.PhoneHost.Log.Contains("alert Apply Leave: Please add an attachment -> OK")));

            OnPhone(() => form.LeaveType = form.LeaveTypes.First(t => t.LeaveType == "AL"));
            // A date three days back is refused for "AL" even when saving as a draft.
            OnPhone(() => form.LeaveStartDate = form.LeaveEndDate = DateTime.Today.AddDays(-3));
            Assert.True(Phone.Tap("Save as Draft"));
            Assert.True(Phone.WaitFor(() => Host.PhoneHost.Log.Contains("alert Apply Leave: Leave date before current date is not allowed for this leave type. -> OK")));
            // Confirm is queued for the dialog raised by going back from the unsaved form.
            Phone.Answers.Enqueue("Confirm");
            Phone.Back();
            Expect<LeaveOptionPage>();
            // An unchanged count shows that neither tap sent an application.
            Assert.Equal(sent, mine.GetLeaveSubmissions("pageSize=1000").Result.RecordCount);
        }
    }
}
