/*
 * Walks the attendance features as the signed-in person uses them. That covers GPS and QR
 * clocking, history, shift change, overtime, project timesheets, the submission list and the
 * approval list. Most tests sign in through LogIn, reach a page by tapping its text and then check
 * the view model's collections, the Host's Log of alerts, or the description of the screen.
 * Requests that a test needs to exist beforehand are made through AttendanceRepository under the
 * signed-in user. Approver tests then stop that phone and start a fresh one for the approver,
 * reusing the same server. The last few tests build models, controls and view models directly to
 * check the durations, request kinds and cancellability they compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.Host;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using DaltaLio.Repository.HR;
using DaltaLio.Views.HR.Attendance;
using DaltaLio.Views.HR.Attendance.Approval;
using DaltaLio.Views.HR.Attendance.Clockin;
using DaltaLio.Views.HR.Attendance.Create;
using DaltaLio.Views.HR.Attendance.Create.OvertimeRequest;
using DaltaLio.Views.HR.Attendance.Create.ProjectTimeSheet;
using DaltaLio.Views.HR.Attendance.EmpProjectTimesheet;
using DaltaLio.Views.HR.Attendance.Submission;
using DaltaLio.Views.HR.Attendance.Timesheet;
using DaltaLio.Views.General.Dashboard.SelsaVik;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// Relies on the backend's seed accounts, whose password is the user name followed by 123.
    /// Documents made by earlier tests stay on the shared server.
    /// </summary>
    public class AttendanceTests : AppTest
    {
        AttendanceOptionPage OpenAttendance(string user)
        {
            LogIn(user, user + "123");
            Phone.Menu();
            Assert.True(Phone.Tap("Attendance"));
            return Expect<AttendanceOptionPage>();
        }

        // What the person does to a view the Host cannot reach by its text (a hidden picker's choice,
        // a time dial, a button inside a list row), done on the phone's main thread.
        static void OnPhone(Action action) => MainThread.Invoke(action);

        /// <summary>
        /// Finds the image button whose bound item matches the predicate and whose image file is
        /// the one named. It waits for that button to appear, then clicks it on the main thread.
        /// </summary>
        void TapImage(Func<object, bool> item, string image)
        {
            bool Match(ImageButton b) => item(b.BindingContext) && (b.Source as FileImageSource)?.File == image;
            Assert.True(Phone.WaitFor(() => Phone.Views().OfType<ImageButton>().Any(Match)), Phone.Describe());
            var button = Phone.Views().OfType<ImageButton>().First(Match);
            // Sending Clicked through IButtonController runs the button's command and handlers
            // without the Host needing any text to find it.
            OnPhone(() => ((IButtonController)button).SendClicked());
        }

        [Fact]
        public void GpsClockInAndOutListsTodaysPunchesWithTheLocation()
        {
            // The location is set before the app asks for it. The clock-in records and the map
            // request below should carry exactly these coordinates.
            StandIn.Location = new Location { Latitude = 3.139, Longitude = 101.6869 };
            OpenAttendance("morgan");
            Assert.True(Phone.Tap("GPS Clock In"));
            var page = Expect<GpsClockInPage>();
            var vm = (ViewModels.HR.Attendance.ClockIn.AttendanceClockInViewModel)page.BindingContext;
            // The count is taken first because the seed or earlier tests may already have punches
            // for today. Only the punches this test adds are compared.
            var before = vm.Timesheet.Count;

            Assert.True(Phone.Tap("Clock In"));
            Assert.True(Phone.WaitFor(() => vm.Timesheet.Count == before + 1), Phone.Describe());
            // The arrow opens the other indicators; the first "Clock Out" picks it there, the second clocks.
            Assert.True(Phone.Tap("indicatorDropDown"));
            Assert.True(Phone.Tap("Clock Out"));
            Assert.True(Phone.Tap("Clock Out"));

            Assert.True(Phone.WaitFor(() => vm.Timesheet.Count == before + 2), Phone.Describe());
            Assert.Equal(new[] { "Clock In", "Clock Out" }, vm.Timesheet.Skip(before).Select(p => p.IndicatorName));
            // The first entry hides its upper connector and the last its lower one, so the
            // timeline has no open ends.
            Assert.Equal((false, false), (vm.Timesheet.First().ShowUpperLine, vm.Timesheet.Last().ShowLowerLine));
            // The coordinates are shown with five decimals: 3.139 becomes 3.13900 and 101.6869
            // becomes 101.68690.
            See("3.13900, 101.68690");
            TapImage(p => p == vm.Timesheet.Last(), "ic_gmap.png");
            // The map request is logged with the coordinates unpadded, unlike the label on screen.
            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Contains("map 3.139,101.6869")), string.Join("\n", PhoneHost.Log));
        }

        [Fact]
        public void QrClockingPostsTheScannedIndicatorFromTheGpsPage()
        {
            StandIn.Location = new Location { Latitude = 1.35, Longitude = 103.82 };
            OpenAttendance("jordan");
            Assert.True(Phone.Tap("GPS Clock In"));
            Expect<GpsClockInPage>();
            // The QR page is opened, left and opened again, which checks that it can be reached a
            // second time from the GPS page.
            Assert.True(Phone.Tap("QR"));
            Expect<QrCodeClockOptions>();
            Phone.Back();
            Expect<GpsClockInPage>();
            Assert.True(Phone.Tap("QR"));
            var options = Expect<QrCodeClockOptions>();
            var indicators = ((ViewModels.HR.Attendance.ClockIn.AttendanceQrClockInViewModel)options.BindingContext).Indicators;
            // Indicators load after the page appears. An indicator that cannot be used now is
            // disabled, so the test picks one that can.
            Assert.True(Phone.WaitFor(() => indicators.Any(i => i.IsEnabled)), Phone.Describe());
            var chosen = indicators.First(i => i.IsEnabled);

            TapRow<ClockIndicatorModel>(i => i.Code == chosen.Code);
            Assert.Equal(chosen.Code, Expect<QrCheckInPage>().FindByName<Label>("codeLabel").Text);
            // Log entries before this point are skipped, so the single-alert check below counts
            // only what the scan produced.
            var seen = PhoneHost.Log.Count;
            Assert.True(Phone.Scan(chosen.Code));

            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Any(l => l.StartsWith($"alert Success: {chosen.Description} recorded at"))), string.Join("\n", PhoneHost.Log));
            // After the punch the list reloads to four indicators, and the one just used becomes
            // disabled.
            Assert.True(Phone.WaitFor(() => indicators.Count == 4 && !indicators.Single(i => i.Code == chosen.Code).IsEnabled), Phone.Describe());
            Phone.Settle();
            // Settle lets any second alert surface first. Exactly one alert after the scan shows
            // that the punch was reported once.
            Assert.Single(PhoneHost.Log.Skip(seen), l => l.StartsWith("alert "));
        }

        [Fact]
        public void HistoryListsTheMonthByDayAndOpensADaysPunches()
        {
            var day = DateTime.Today.AddDays(-1);
            OpenAttendance("sam");
            Assert.True(Phone.Tap("Attendance History"));
            var page = Expect<TimesheetSummaryListPage>();
            // The history shows one month at a time, so yesterday is found on the current page
            // unless today is the first of the month. In that case the year and month pickers are
            // set to the previous month.
            if (day.Month != DateTime.Today.Month)
            {
                var filter = page.FindByName<Controls.HR.Attendance.TimesheetSummaryDateRangeFilterView>("DateFilterView");
                // Both pickers are set on the main thread in one tuple assignment, using the year
                // and the full month name.
                OnPhone(() => (filter.FindByName<Picker>("yearPicker").SelectedItem, filter.FindByName<Picker>("monthPicker").SelectedItem) = (day.Year, day.ToString("MMMM")));
            }

            See(day.ToString("MMM dd, yyyy"));
            See("08:52 AM");
            See("06:05 PM");
            // The worked hours for the seeded day appear both on the summary row and on the day's
            // details.
            See("9.22");
            TapRow<AttendanceSummaryModel>(d => d.ShiftDate == day);
            Expect<TimeSheetSummaryDetails>();
            See("Clock Out");
            See("WORKED HOURS");
            See("9.22");
        }

        [Fact]
        public void ChangeShiftFromTheHomeShortcutIsSubmittedAndShown()
        {
            var day = DateTime.Today.AddDays(5);
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Expect<WCDashboardPage>();
            Assert.True(Phone.Tap("Change\nShift"));
            var page = Expect<ApplyChangeShiftPage>();
            // Picks shift and day by their positions in the pickers, which the Host cannot choose
            // by text.
            OnPhone(() => (page.FindByName<Picker>("ShiftNamePicker").SelectedIndex, page.FindByName<Picker>("DayPicker").SelectedIndex) = (2, 3));
            Assert.True(Phone.SetDate(0, day));
            Assert.True(Phone.Type("Reason", "Covering the evening showroom"));
            // The queued answer is given to the dialog shown after submitting, and it leads to the
            // request's details page.
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap("Submit"));

            Expect<ChangeShiftDetailsPage>();
            See("LATE 1300-2200");
            See(day.ToString("dddd, MMM d, yyyy"));
            See("Working Day");
            See("Covering the evening showroom");
            See("Pending");
        }

        [Fact]
        public void OvertimeFromTheHomeShortcutIsSubmittedAndShown()
        {
            var day = DateTime.Today.AddDays(6);
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Expect<WCDashboardPage>();
            Assert.True(Phone.Tap("Apply\nOT"));
            Expect<ApplyOvertimeRequestPage>();
            Assert.True(Phone.Tap("+  ADD OT REQUEST"));
            var popup = Expect<PopupAddNewOTItem>();
            // The shift is set by position. The saved line must then show the shift's name and
            // hours on the form.
            OnPhone(() => popup.FindByName<Picker>("ShiftNamePicker").SelectedIndex = 1);
            Assert.True(Phone.SetDate(0, day));
            Assert.True(Phone.Type("0", "Stock count"));
            Assert.True(Phone.Tap("SAVE"));
            Expect<ApplyOvertimeRequestPage>();
            See("EARLY 0700-1600");
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap("Submit"));

            Expect<OvertimeRequestDetailsPage>();
            See("EARLY 0700-1600");
            See(day.ToString("dddd, MMM d, yyyy"));
            See("Stock count");
            See("Pending");
        }

        [Fact]
        public void ShiftChangeAndOvertimeLinesBecomeTheirOwnRequests()
        {
            // Days eight and nine ahead are kept apart from the days other tests use for their
            // shift and overtime requests.
            var (first, second) = (DateTime.Today.AddDays(8), DateTime.Today.AddDays(9));
            OpenAttendance("sam");
            Assert.True(Phone.Tap("Change Shift & Pre Approve OT"));
            Expect<ApplyOTChangeShiftPage>();
            // The first line changes to the third shift and asks for two hours. It should become
            // both a shift change and an overtime request.
            AddLine(first, 2, "2", "Stock");
            // An edited line replaces the list; the lines added after it still show.
            Assert.True(Phone.Tap("btn_edit.png"));
            Expect<ApplyOTChangeShiftRequest>();
            Assert.True(Phone.Type("Reason", "Stocktake"));
            Assert.True(Phone.Tap("Save"));
            Expect<ApplyOTChangeShiftPage>();
            // Passing -1 keeps the default shift, so this line should give only an overtime
            // request.
            AddLine(second, -1, "1.5", "Month-end closing");
            See("Stocktake");
            See("Month-end closing");
            Phone.Answers.Enqueue("View Shifts");
            Assert.True(Phone.Tap("Submit"));

            var items = ((ViewModels.HR.Attendance.Submission.AttendanceSubmissionViewModel)Expect<AttendanceSubmissionPage>().BindingContext).Items;
            Assert.True(Phone.WaitFor(() => items.Count >= 3), Phone.Describe());
            // Only rows on this test's two dates are kept, because the submission list also holds
            // requests made by other tests.
            var made = items.Where(i => i.ShiftDate == first || i.ShiftDate == second).Select(i => (i.AttendanceName, i.ShiftDate, i.Duration)).ToList();
            // Three requests come from two lines: overtime of 1.5 hours on the second day,
            // overtime of 2 hours on the first day, and a shift change on the first day. The shift
            // change carries no duration.
            Assert.Equal(new[] { ("OvertimeApplication", second, TimeSpan.FromHours(1.5)), ("OvertimeApplication", first, TimeSpan.FromHours(2)),
                ("ChangeShiftApplication", first, TimeSpan.Zero) }, made);
            // The 1.5-hour line carries a 30-minute part, which the list is expected to show.
            See("30 minute(s)");
        }

        // One line of the combined request: the day, a shift other than the default (or -1 to keep it),
        // the overtime hours and a reason.
        void AddLine(DateTime day, int shift, string hours, string reason)
        {
            Assert.True(Phone.Tap("+  CREATE NEW REQUEST"));
            var line = Expect<ApplyOTChangeShiftRequest>();
            if (shift >= 0)
                OnPhone(() => line.FindByName<Picker>("ShiftNamePicker").SelectedIndex = shift);
            Assert.True(Phone.SetDate(0, day));
            Assert.True(Phone.Type("0", hours));
            Assert.True(Phone.Type("Reason", reason));
            Assert.True(Phone.Tap("Save"));
            Expect<ApplyOTChangeShiftPage>();
        }

        [Fact]
        public void ProjectTimesheetLinesAddUpToItsWorkingHours()
        {
            OpenAttendance("sam");
            Assert.True(Phone.Tap("Project Timesheet"));
            Expect<ApplyProjectTimesheetPage>();
            // 09:00 to 11:30 gives 2 h 30 min and 13:00 to 15:45 gives 2 h 45 min. Together that
            // is 5 h 15 min, the total checked below.
            AddTimesheet(new TimeSpan(9, 0, 0), new TimeSpan(11, 30, 0), 1, "Site survey");
            AddTimesheet(new TimeSpan(13, 0, 0), new TimeSpan(15, 45, 0), 0, "Workshop");
            See("5 hour(s)");
            See("15 minute(s)");
            // Another date would drop the lines: cancelling that keeps both the date and the lines.
            Phone.Answers.Enqueue("Cancel");
            // The queued Cancel answers the prompt that changing the date raises.
            Assert.True(Phone.SetDate(0, DateTime.Today.AddDays(-2)));
            Phone.Settle();
            // Today's date still appearing in the description shows the date change was undone
            // along with keeping the lines.
            Assert.Contains("[date] " + DateTime.Today.ToString("yyyy-MM-dd"), Phone.Describe());
            Assert.Contains("Site survey", Phone.Describe());
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap("Submit"));

            Expect<ProjectTimeSheetDetailsPage>();
            See("5 hour(s) 15 minute(s)");
            See("Beta showroom fit-out");
            See("Alpha ERP rollout");
            See("Pending");
        }

        void AddTimesheet(TimeSpan from, TimeSpan to, int project, string remarks)
        {
            Assert.True(Phone.Tap("+  ADD TIME SHEET"));
            var popup = Expect<PopupAddNewTimesheetItem>();
            var times = Phone.Views().OfType<TimePicker>().ToList();
            // The popup's two TimePickers are taken in screen order as from and to. They are set
            // with the project picker in one step on the main thread.
            OnPhone(() => (times[0].Time, times[1].Time, popup.FindByName<Picker>("pickerProject").SelectedIndex) = (from, to, project));
            Assert.True(Phone.Type("0", remarks));
            Assert.True(Phone.Tap("SAVE"));
            Expect<ApplyProjectTimesheetPage>();
        }

        // Requests made through the app's repository by the signed-in user, as its forms send them.
        static string Shift(AttendanceRepository repo, bool draft, int days = 12) => repo.ApplyChangeShift(new ShiftRequestDto
        {
            ShiftName = "S2", ShiftDate = DateTime.Today.AddDays(days), Day = "WH", Reason = "Swap with a colleague", IsDraft = draft
        }).Result.Data.Id;

        /// <summary>
        /// Like Shift, this blocks on the repository call and returns the new request's Id.
        /// </summary>
        static string Overtime(AttendanceRepository repo, bool draft) => repo.ApplyOvertime(new OvertimeListRequestDto
        {
            IsDraft = draft,
            OvertimeDetails = new List<OvertimeRequestModel> { new OvertimeRequestModel { ShiftCode = "S1", ShiftDate = DateTime.Today.AddDays(12), Reason = "Audit" } }
        }).Result.Data.Id;

        /// <summary>
        /// One project line from 09:00 to 12:00, three hours, which the submission list shows as 3
        /// hour(s).
        /// </summary>
        static string Timesheet(AttendanceRepository repo, bool draft) => repo.ApplyTimesheet(new TimesheeteRequestDto
        {
            IsDraft = draft,
            ProjectItems = new List<TimesheetItemModel> { new TimesheetItemModel { ProjectId = 951, FromDateTime = DateTime.Today.AddHours(9), ToDateTime = DateTime.Today.AddHours(12) } }
        }).Result.Data.Id;

        /// <summary>
        /// Reaches the submission list through the side menu, so it works from whatever page is
        /// showing after LogIn.
        /// </summary>
        AttendanceSubmissionPage OpenSubmissions()
        {
            Phone.Menu();
            Assert.True(Phone.Tap("Attendance"));
            Expect<AttendanceOptionPage>();
            Assert.True(Phone.Tap("My Submission"));
            return Expect<AttendanceSubmissionPage>();
        }

        [Fact]
        public void MySubmissionListsEachKindOfRequestWithItsStatus()
        {
            LogIn();
            var repo = new AttendanceRepository();
            // The shift request is saved as a draft, while the overtime and timesheet requests are
            // submitted.
            var (shift, overtime, timesheet) = (Shift(repo, true), Overtime(repo, false), Timesheet(repo, false));
            var items = ((ViewModels.HR.Attendance.Submission.AttendanceSubmissionViewModel)OpenSubmissions().BindingContext).Items;

            Assert.True(Phone.WaitFor(() => items.Count >= 3), Phone.Describe());
            // The list is expected to put the last-made request first. The draft shift shows
            // status X, the two submitted requests show P, and only the timesheet is flagged as
            // project-timesheet type.
            Assert.Equal(new[] { (timesheet, "P", true), (overtime, "P", false), (shift, "X", false) },
                items.Take(3).Select(i => (i.Id, i.Status, i.IsProjectTimesheetType)));
            See("3 hour(s)");
        }

        // A draft deleted from its form leaves the list; another, submitted from its form, is viewed and
        // cancelled on its details page.
        void SubmitCancelAndDelete<TForm, TDetails>(Func<AttendanceRepository, bool, string> make) where TForm : Page where TDetails : Page
        {
            LogIn();
            var repo = new AttendanceRepository();
            // Both requests start as drafts, so either one opens its editable form from the list.
            var (kept, dropped) = (make(repo, true), make(repo, true));
            OpenSubmissions();
            TapRow<AttendanceModel>(m => m.Id == dropped);
            Expect<TForm>();
            Assert.True(Phone.Tap("ic_delete_2.png"));
            Expect<AttendanceSubmissionPage>();
            // The dropped draft must disappear from the list, not just be absent at the moment of
            // the tap.
            Assert.True(Phone.WaitFor(() => RowIndex<AttendanceModel>(m => m.Id == dropped) < 0), Phone.Describe());

            TapRow<AttendanceModel>(m => m.Id == kept);
            Expect<TForm>();
            Phone.Answers.Enqueue("View Details");
            Assert.True(Phone.Tap("Submit"));
            Expect<TDetails>();
            See("Pending");
            // Cancelling on the details page is expected to change the status in place and to show
            // the requester's name.
            Assert.True(Phone.Tap("Cancel Request"));
            See("Cancelled");
            See("Sam Rivera");
        }

        [Fact]
        public void ShiftChangeDraftsAreDeletedOrSubmittedAndThenCancelled() =>
            SubmitCancelAndDelete<ApplyChangeShiftPage, ChangeShiftDetailsPage>((repo, draft) => Shift(repo, draft));

        [Fact]
        public void OvertimeDraftsAreDeletedOrSubmittedAndThenCancelled() =>
            SubmitCancelAndDelete<ApplyOvertimeRequestPage, OvertimeRequestDetailsPage>(Overtime);

        [Fact]
        public void TimesheetDraftsAreDeletedOrSubmittedAndThenCancelledOnTheirOwnRoute()
        {
            SubmitCancelAndDelete<ApplyProjectTimesheetPage, ProjectTimeSheetDetailsPage>(Timesheet);
            // Also asserts that the DEMO_GRADE constant is false.
            Assert.False(Helpers.Constants.Constants.DEMO_GRADE);
        }

        // Requests sam submits (jordan approves them), then jordan signed in on a fresh phone.
        (string, string) SubmittedBySam(Func<AttendanceRepository, string> first, Func<AttendanceRepository, string> second)
        {
            // sam signs in first so the repository sends the requests as sam.
            LogIn();
            var repo = new AttendanceRepository();
            var made = (first(repo), second(repo));
            // The first phone is stopped before a new one is started. The approver then signs in
            // with fresh data while the server keeps sam's requests.
            Phone.Stop();
            Start();
            OpenAttendance("jordan");
            Assert.True(Phone.Tap("My Approval"));
            Expect<AttendanceApprovalListPage>();
            return made;
        }

        /// <summary>
        /// Matches a row by the Id of the request it shows. The null check lets rows without
        /// details fail the match.
        /// </summary>
        static Func<object, bool> Row(string documentId) => o => o is AttendanceApprovalStatusModel row && row.AttendanceDetails?.Id == documentId;

        [Fact]
        public void ApproverApprovesAndRejectsFromTheList()
        {
            // The day offset of 20, unlike the other approver tests' 21 and 22, gives this shift
            // request a date of its own.
            var (approved, rejected) = SubmittedBySam(repo => Shift(repo, false, 20), repo => Overtime(repo, false));
            // Each queued answer is given to the remark prompt raised by the approve or reject
            // button that follows.
            Phone.Answers.Enqueue("Fine by me");
            TapImage(Row(approved), "act_approve.png");
            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Any(l => l.StartsWith("alert Success: Change shift request approved."))), Phone.Describe());
            Phone.Answers.Enqueue("Not this week");
            TapImage(Row(rejected), "act_reject.png");
            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Any(l => l.StartsWith("alert Success: Overtime request rejected."))), Phone.Describe());

            // After both actions no view on screen is still bound to either row.
            Assert.DoesNotContain(Phone.Views(), v => Row(approved)(v.BindingContext) || Row(rejected)(v.BindingContext));
            var repo = new AttendanceRepository();
            // The server's records agree with the list: the approved shift reads A and the
            // rejected overtime reads D.
            Assert.Equal(("A", "D"), (repo.GetShiftDetails(approved).Result.Data.Status, repo.GetOvertimeDetails(rejected).Result.Data.Status));
        }

        [Fact]
        public void ApproverFilterNarrowsTheListToTheChosenRequestTypes()
        {
            // The test waits for the overtime row first, so the filter is applied to a list that
            // already holds it.
            var (shift, overtime) = SubmittedBySam(repo => Shift(repo, false, 22), repo => Overtime(repo, false));
            Assert.True(Phone.WaitFor(() => RowIndex<AttendanceApprovalStatusModel>(r => r.AttendanceDetails?.Id == overtime) >= 0), Phone.Describe());
            Assert.True(Phone.Tap("ic_top_filter.png"));
            Expect<DaltaLio.Views.Filter.ReusableFilterPage>();
            See("Overtime Request");
            // The second entry in the filter's list is tapped. After OK, the overtime request
            // should drop out of the list while the shift change stays.
            Assert.True(Phone.TapItem(1));
            Assert.True(Phone.Tap("OK"));
            Expect<AttendanceApprovalListPage>();
            Assert.True(Phone.WaitFor(() => RowIndex<AttendanceApprovalStatusModel>(r => r.AttendanceDetails?.Id == overtime) < 0
                && RowIndex<AttendanceApprovalStatusModel>(r => r.AttendanceDetails?.Id == shift) >= 0), Phone.Describe());
        }

        [Fact]
        public void ApproverApprovesAndRejectsFromTheDetails()
        {
            // A shift change and a project timesheet are used, so both the shift details page and
            // the timesheet details page are shown to the approver.
            var (approved, rejected) = SubmittedBySam(repo => Shift(repo, false, 21), repo => Timesheet(repo, false));
            TapRow<AttendanceApprovalStatusModel>(r => r.AttendanceDetails?.Id == approved);
            Expect<ChangeShiftDetailsPage>();
            Assert.True(Phone.Type("0", "Approved for the event"));
            Assert.True(Phone.Tap("APPROVE"));
            See("Approved");
            See("Approved for the event");
            Phone.Back();

            Expect<AttendanceApprovalListPage>();
            TapRow<AttendanceApprovalStatusModel>(r => r.AttendanceDetails?.Id == rejected);
            Expect<ProjectTimeSheetDetailsPage>();
            Assert.True(Phone.Type("0", "Wrong project"));
            Assert.True(Phone.Tap("REJECT"));
            See("Rejected");
            Phone.Back();

            Expect<AttendanceApprovalListPage>();
            // Both requests leave the approver's list once they have been decided.
            Assert.True(Phone.WaitFor(() => RowIndex<AttendanceApprovalStatusModel>(r => r.AttendanceDetails?.Id == approved || r.AttendanceDetails?.Id == rejected) < 0), Phone.Describe());
        }

        [Fact]
        public void TimesheetFormRefusesNoLinesAndAnEmptyLineAndSendsNothing()
        {
            OpenAttendance("sam");
            // The submission count is read before the form is touched, so an unchanged count later
            // shows that nothing was sent.
            var sent = new AttendanceRepository().GetAttendanceSubmissions("").Result.RecordCount;
            Assert.True(Phone.Tap("Project Timesheet"));
            var vm = (ViewModels.HR.Attendance.Create.ApplyProjectTimesheetViewModel)Expect<ApplyProjectTimesheetPage>().BindingContext;
            Assert.True(Phone.Tap("Submit"));
            // Submitting with no lines is refused with an alert.
            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Contains("alert Apply Time Sheet: No request to apply! -> OK")));

            Assert.True(Phone.Tap("+  ADD TIME SHEET"));
            Expect<PopupAddNewTimesheetItem>();
            Assert.True(Phone.Tap("SAVE"));
            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Contains("alert Apply Time Sheet: Please set a valid From Time and To Time -> OK")));
            // Saving a line with no times is refused, and the popup stays open.
            Expect<PopupAddNewTimesheetItem>();
            Phone.Back();
            Expect<ApplyProjectTimesheetPage>();
            Assert.Empty(vm.Requests);
            // Neither refusal added a line to the form or a request on the server.
            Assert.Equal(sent, new AttendanceRepository().GetAttendanceSubmissions("").Result.RecordCount);
        }

        [Fact]
        public void QrScanOfAnUnknownCodeIsRefusedAndRecordsNoPunch()
        {
            OpenAttendance("alex");
            var today = "date=" + DateTime.Today.ToString("yyyy-MM-dd");
            // Today's punches are counted on the server so an unchanged count afterwards shows the
            // refused scan recorded nothing.
            var punches = new AttendanceRepository().GetTimeSheet(today).Result.Data.Count;
            Assert.True(Phone.Tap("GPS Clock In"));
            Expect<GpsClockInPage>();
            Assert.True(Phone.Tap("QR"));
            Expect<QrCodeClockOptions>();
            TapRow<ClockIndicatorModel>(i => i.IsEnabled);
            Expect<QrCheckInPage>();
            Assert.True(Phone.Scan("LUNCH"));

            Assert.True(Phone.WaitFor(() => PhoneHost.Log.Contains("alert Clock In: Unknown clock indicator: LUNCH. -> OK")), string.Join("\n", PhoneHost.Log));
            // The refused scan leaves the number of today's punches unchanged.
            Assert.Equal(punches, new AttendanceRepository().GetTimeSheet(today).Result.Data.Count);
        }

        [Theory]
        [InlineData("09:00-11:30 13:00-15:45", 5.25, "5 hour(s) 15 minute(s)")]
        [InlineData("08:00-16:00", 8, "8 hour(s)")]
        [InlineData("09:00-09:20 10:00-10:20 11:00-11:20", 1, "1 hour(s)")]
        public void TimesheetLinesGiveTheHoursItsDetailsShow(string lines, double hours, string shown)
        {
            // Each space-separated "from-to" pair becomes one line on today's date. For example,
            // "08:00-16:00" runs eight hours.
            var items = lines.Split(' ').Select(l => l.Split('-')).Select(t => new TimesheetItemModel
            {
                ProjectId = 951, FromDateTime = DateTime.Today + TimeSpan.Parse(t[0]), ToDateTime = DateTime.Today + TimeSpan.Parse(t[1])
            }).ToList();
            // Duration is summed as hours. The first case gives 2.5 + 2.75 = 5.25.
            var sheet = new ProjectTimeSheetModel { TotalDuration = items.Sum(i => i.Duration), Items = items };

            var details = sheet.GetProjectTimesheetApprovalDetails(false, new List<TimeSheetProjectTypeModel> { new TimeSheetProjectTypeModel { Id = 951, Name = "Alpha" } });

            // The comparison is made to six decimal places.
            Assert.Equal(hours, sheet.TotalDuration, 6);
            // Whole hours show with no minutes part. In the third case, three 20-minute lines make
            // 60 minutes and are shown as "1 hour(s)".
            Assert.Equal(shown, details.Fields.Single(f => f.Field == "Working Hours").Value);
            Assert.All(details.TimesheetList, l => Assert.Equal("Alpha", l.ProjectName));
        }

        [Fact]
        public void TimesheetPageTotalCarriesMinutesIntoHoursAndDaysBackIntoHours()
        {
            // The phone is started because the filter view is a Forms control and needs the app
            // running.
            Start();
            var total = new Controls.Filter.EmpProjDateFilterView();
            string Shown(params (int From, int To)[] spans)
            {
                total.RefreshTimesheetList(new System.Collections.ObjectModel.ObservableCollection<TimesheetItemModel>(spans.Select(x =>
                    new TimesheetItemModel { FromDateTime = DateTime.Today.AddMinutes(x.From), ToDateTime = DateTime.Today.AddMinutes(x.To) })));
                return total.FindByName<Label>("lbl_hour").Text + " " + total.FindByName<Label>("lbl_minute").Text;
            }

            // 230 and 150 minutes make 380 minutes, which the control shows as 6 hours 20 minutes.
            Assert.Equal("6 hour(s) 20 minute(s)", Shown((0, 230), (300, 450)));
            // Two 780-minute lines make 1,560 minutes. That is shown as 26 hours, not as a day
            // plus 2 hours.
            Assert.Equal("26 hour(s) 0 minute(s)", Shown((0, 780), (0, 780)));
            // With no lines the hour label reads a dash and the minute label is empty.
            Assert.Equal("- hour(s) ", Shown());
        }

        [Fact]
        public void CombinedLinesAskForAShiftChangeOnlyOffTheDefaultShiftAndOvertimeOnlyForHours()
        {
            // OFFICE is the default shift and LATE is not. Choosing LATE is what makes a line ask
            // for a shift change.
            var shifts = new System.Collections.ObjectModel.ObservableCollection<AttendanceShiftTypeModel>
            {
                new AttendanceShiftTypeModel { Id = "S1", ShiftId = "S1", Name = "OFFICE", IsDefault = true },
                new AttendanceShiftTypeModel { Id = "S3", ShiftId = "S3", Name = "LATE" }
            };
            OTChangeShiftItemModel Line(int shift, double hours, int days)
            {
                var line = new ViewModels.HR.Attendance.Create.ApplyOTChangeShiftRequestViewModel(shifts);
                line.OnLoadItem(null);
                (line.SelectedShift, line.PreApproveHours, line.ShiftDate) = (shifts[shift], hours, DateTime.Today.AddDays(days));
                line.FinalizeModel();
                return line.ItemModelDto;
            }
            var form = new ViewModels.HR.Attendance.Create.ApplyOTChangeShiftViewModel();
            // LATE with no hours on day 4, the default shift with 1.5 hours on day 2, and LATE
            // with 2 hours on day 6.
            foreach (var line in new[] { Line(1, 0, 4), Line(0, 1.5, 2), Line(1, 2, 6) })
                form.AddItem(line);

            // The first line asks only for a shift change, the second only for overtime, and the
            // third for both.
            Assert.Equal(new[] { (true, false), (false, true), (true, true) },
                form.Requests.Select(l => (l.HasChangeShiftApplication, l.HasOvertimeApplication)));
            var dto = form.PrepareDto(false);
            // The request covers the earliest to the latest line date, day 2 to day 6. It holds
            // one timesheet entry per line, three in all.
            Assert.Equal((DateTime.Today.AddDays(2), DateTime.Today.AddDays(6), 3), (dto.FromDate.Date, dto.ToDate.Date, dto.Timesheet.Single().Timesheet.Count));
        }

        [Theory]
        [InlineData("P", false, true)]
        [InlineData("A", false, true)]
        [InlineData("A", true, false)]
        [InlineData("X", false, false)]
        [InlineData("D", false, false)]
        [InlineData("C", false, false)]
        public void OnlyPendingOrApprovedRequestsNotAlreadyBeingCancelledCanBeCancelled(string status, bool pendingCancellation, bool cancellable)
        {
            // P and A can be cancelled unless a cancellation is already pending. X, the status a
            // draft shows, D, a rejected request's status, and C cannot.
            Assert.Equal(cancellable, new AttendanceModel { Status = status, IsPendingCancellation = pendingCancellation }.IsCancellable);
        }
    }
}
