using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using DaltaLio.Host;
using DaltaLio.Models.Common;
using DaltaLio.Views.Auth.ChangePassword;
using DaltaLio.Views.General.Calendar;
using DaltaLio.Views.General.Dashboard.melranix;
using DaltaLio.Views.General.Dashboard.SelsaVik;
using DaltaLio.Views.General.Events;
using DaltaLio.Views.General.Feedback;
using DaltaLio.Views.General.Media;
using DaltaLio.Views.General.Messages;
using DaltaLio.Views.General.News;
using DaltaLio.Views.General.Resources;
using DaltaLio.Views.General.Workforce;
using DaltaLio.Views.HR;
using DaltaLio.Views.HR.Attendance;
using DaltaLio.Views.HR.Attendance.Create;
using DaltaLio.Views.HR.Attendance.Create.OvertimeRequest;
using DaltaLio.Views.HR.Claim;
using DaltaLio.Views.HR.Claim.Create;
using DaltaLio.Views.HR.Claim.Create.BatchClaim;
using DaltaLio.Views.HR.Leave;
using DaltaLio.Views.HR.Leave.Create;
using DaltaLio.Views.HR.Payroll;
using DaltaLio.Views.Main;
using DaltaLio.Views.MyProfile;
using DaltaLio.Views.Sales;
using DaltaLio.Views.Sales.BusinesPartner.Listing;
using DaltaLio.Views.Sales.CreditNote;
using DaltaLio.Views.Sales.CustomerAging;
using DaltaLio.Views.Sales.DeliveryOrder;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.Invoice;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.KPI;
using DaltaLio.Views.Sales.ProfomaInvoice;
using DaltaLio.Views.Sales.PurchaseRequisition;
using DaltaLio.Views.Sales.PurchaseRequisition.Create;
using DaltaLio.Views.Sales.Quotation;
using DaltaLio.Views.Sales.Quotation.Create;
using DaltaLio.Views.Sales.SalesOrder;
using DaltaLio.Views.Sales.SalesOrder.Create;
using DaltaLio.Views.Sales.StockAlert;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// Checks the dashboards, menus, tabs and badges against the server data behind them.
    /// </summary>
    public class HomeTests : AppTest
    {
        [Fact]
        public void HomeGreetsTheSignedInEmployeeAndCountsTheUnread()
        {
            // An invitation far ahead, sent to E1002 (Jordan Blake), gives Jordan one more unread
            // message.
            var start = DateTime.Today.AddDays(402).AddHours(9).ToString("s");
            Backend.Call(Backend.Token("alex", "alex123"), HttpMethod.Post, "/ess/calendar/activity", new JsonObject
            {
                ["Subject"] = "Home count", ["StartDate"] = start, ["Attendees"] = new JsonArray("E1002"), ["IsDraft"] = false
            });
            var mark = PhoneHost.Log;
            LogIn("jordan", "jordan123");

            Expect<DashboardPage>();
            var hour = DateTime.Now.Hour;
            // The greeting switches at 12:00 and 18:00, e.g. 17:59 is "Good Afternoon" and 18:00
            // is "Good Evening".
            See(hour < 12 ? "Good Morning" : hour < 18 ? "Good Afternoon" : "Good Evening");
            See("Jordan Blake - E1002");
            var token = Backend.Token("jordan", "jordan123");
            var counts = Backend.Call(token, HttpMethod.Get, "/ess/teams/dashboard", null);
            var unread = (int)counts["MessagesUnreadCount"];
            // The badge loads after the dashboard shows, so it is awaited and compared with the
            // server's own count.
            Assert.True(Phone.WaitFor(() => Badge("Messages") == unread.ToString()), Phone.Describe());
            // No badge label reads as "0".
            Assert.Equal(((int)counts["CompanyNewsUnreadCount"]).ToString(), Badge("News") ?? "0");
            Assert.True(SignInTests.Alerted(mark, "badge DashboardPage " + unread));

            // Reading the invitation counts one less when Home shows again.
            Phone.Tap("Messages");
            Assert.True(Phone.WaitFor(() => Phone.Describe().Contains("Invitation: Home count")));
            Phone.TapItem(0);
            // Opening the invitation marks it read on the server, which drops the count by one.
            Assert.True(Phone.WaitFor(() => (int)Backend.Call(token, HttpMethod.Get, "/ess/teams/dashboard", null)["MessagesUnreadCount"] == unread - 1));
            Phone.Back();
            Phone.Back();
            Expect<DashboardPage>();
            // At zero the badge label is absent, so null is expected rather than "0".
            Assert.True(Phone.WaitFor(() => Badge("Messages") == (unread == 1 ? null : (unread - 1).ToString())), Phone.Describe());
        }

        [Fact]
        public void ClockingInFromHomeSendsTheChosenIndicatorWithTheLocation()
        {
            // A fixed location is used for the punch, and it is reset in finally so later tests do
            // not inherit it.
            StandIn.Location = new Location { Latitude = 3.1478, Longitude = 101.6953 };
            try
            {
                LogIn("alex", "alex123");
                Expect<DashboardPage>();
                // Indicator() is null while the indicators are still being fetched.
                var card = Phone.WaitFor(() => Indicator() != null) ? Indicator() : null;
                Assert.NotNull(card);
                var token = Backend.Token("alex", "alex123");
                var before = Punches(token).Count;

                // The card is tapped by its description text.
                Assert.True(Phone.Tap(card.Description));
                Assert.True(Phone.WaitFor(() => Punches(token).Count == before + 1));
                var punch = Punches(token).Last();
                Assert.Equal(card.Code, (string)punch["Indicator"]);
                Assert.Equal(3.1478, (double)punch["Latitude"]);
                Assert.Equal(101.6953, (double)punch["Longitude"]);
                // After a punch, the card moves on to a different indicator.
                Assert.True(Phone.WaitFor(() => Indicator() != null && Indicator().Code != card.Code), Phone.Describe());
            }
            finally
            {
                StandIn.Location = null;
            }
        }

        [Fact]
        public void TheSalesTargetCardSwitchesBetweenMonthlyAndYearly()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Expect<WCDashboardPage>();
            See("MONTHLY TARGET");
            See("82%");

            Assert.True(Phone.Tap("Yearly Target"));
            See("YEARLY TARGET");
            See("62%");
            Assert.True(Phone.Tap("Monthly Target"));
            See("82%");
        }

        [Fact]
        public void TheQuickCreateShortcutsOpenTheirCreatePages()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Expect<WCDashboardPage>();
            // The "\n" matches the two-line button labels exactly.
            var shortcuts = new (string Text, Type Page)[]
            {
                ("Apply\nLeave", typeof(ApplyLeavePage)), ("Apply\nLeave-in-Lieu", typeof(ApplyLeaveLieuPage)),
                ("Apply\nClaim", typeof(ApplyClaimCountPage)), ("Apply\nOT", typeof(ApplyOvertimeRequestPage)),
                ("Change\nShift", typeof(ApplyChangeShiftPage)), ("Create\nQuotation", typeof(CreateQuotationPage)),
                ("Create\nSO", typeof(CreateSalesOrderPage)), ("Create\nDO", typeof(CreateDeliveryOrderPage)),
                ("Create\nInvoice", typeof(CreateInvoicePage)), ("Create\nPR", typeof(CreatePurchaseRequisitionPage))
            };
            foreach (var (text, page) in shortcuts)
            {
                Assert.True(Phone.Tap(text), text);
                Assert.True(Phone.WaitFor(() => Phone.Shown.GetType() == page), text + "\n" + Phone.Describe());
                Phone.Settle();
                // Answers the confirmation that Back may raise on a create page.
                Phone.Answers.Enqueue("Yes");
                Phone.Back();
                Expect<WCDashboardPage>();
            }
        }

        [Fact]
        public void EveryDaltaLioSideMenuTitleReachesItsPage()
        {
            LogIn();
            OpensFromTheMenu(("Calendar", typeof(CalendarPage)), ("Workforce", typeof(EmployeeListPage)), ("Absence", typeof(LeaveOptionPage)),
                ("Claim", typeof(ClaimOptionPage)), ("Attendance", typeof(AttendanceOptionPage)), ("Payroll", typeof(PayrollPage)),
                ("News", typeof(NewsPage)), ("Messages", typeof(MessagesPage)), ("Feedback", typeof(FeedbackPage)),
                ("Profile", typeof(MyProfilePage)), ("Change Password", typeof(ChangePasswordPage)), ("Home", typeof(DashboardPage)));
        }

        [Fact]
        public void EverySelsaVikSideMenuTitleAndSubmenuReachesItsPage()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            OpensFromTheMenu(("HR", typeof(HRHomePage)), ("Sales", typeof(SalesHomePage)), ("Calendar", typeof(CalendarPage)),
                ("Workforce", typeof(EmployeeListPage)), ("Resources", typeof(ResourcesPage)), ("News", typeof(NewsPage)),
                ("Events", typeof(EventsPage)), ("Media", typeof(MediaPage)), ("Messages", typeof(MessagesPage)),
                ("Feedback", typeof(FeedbackPage)), ("Profile", typeof(MyProfilePage)), ("Change Password", typeof(ChangePasswordPage)),
                ("Home", typeof(WCDashboardPage)));

            Expand("HR");
            OpensFromTheMenu(("Absence", typeof(LeaveOptionPage)), ("Claim", typeof(ClaimOptionPage)), ("Attendance", typeof(AttendanceOptionPage)),
                ("Payroll", typeof(PayrollPage)));
            Expand("Sales");
            OpensFromTheMenu(("Business Partner", typeof(BusinessPartnerPage)), ("Quotation", typeof(QuotationOptionPage)),
                ("Sales Order", typeof(SalesOrderOptionPage)), ("Delivery Order", typeof(DeliveryOrderOptionPage)),
                ("Sales Invoice", typeof(InvoiceOptionPage)), ("Proforma Invoice", typeof(ProfomaInvoiceOptionPage)),
                ("Credit Note", typeof(CreditNoteOptionPage)), ("Purchase Requisition", typeof(PurchaseRequisitionOptionPage)),
                ("Stock Alert", typeof(StockAlertPage)), ("Customer Aging", typeof(CustomerAgingPage)), ("KPI", typeof(KpiPage)));
        }

        [Fact]
        public void TheBottomTabsSwitchBetweenTheModules()
        {
            LogIn();
            Assert.True(Phone.Tap("Absence"));
            Expect<LeaveOptionPage>();
            // Ends on Home so the test finishes on the dashboard.
            foreach (var (tab, page) in new (string, Type)[] { ("Attendance", typeof(AttendanceOptionPage)), ("Claim", typeof(ClaimOptionPage)),
                ("Payroll", typeof(PayrollPage)), ("Absence", typeof(LeaveOptionPage)), ("Home", typeof(DashboardPage)) })
            {
                Assert.True(Phone.Tap(tab), tab);
                Assert.True(Phone.WaitFor(() => Phone.Shown.GetType() == page), tab + "\n" + Phone.Describe());
                Phone.Settle();
            }
        }

        [Fact]
        public void TheFloatingMenuOpensTheQuickApplyPages()
        {
            LogIn();
            Phone.Menu();
            Phone.Tap("Change Password");
            Expect<ChangePasswordPage>();
            // The quick apply entries stay hidden until the floating button is tapped.
            Assert.DoesNotContain("Apply Leave", Phone.Describe());
            foreach (var (text, page) in new (string, Type)[] { ("Apply Leave", typeof(ApplyLeavePage)), ("Apply Claim", typeof(SelectBatchPage)),
                ("Apply Change Shift", typeof(ApplyChangeShiftPage)), ("Apply OT", typeof(ApplyOvertimeRequestPage)) })
            {
                Assert.True(Phone.Tap("act_add_floating.png"));
                See(text);
                Assert.True(Phone.Tap(text), text);
                Assert.True(Phone.WaitFor(() => Phone.Shown.GetType() == page), text + "\n" + Phone.Describe());
                Phone.Settle();
                Phone.Answers.Enqueue("Yes");
                Phone.Back();
                Expect<ChangePasswordPage>();
            }
        }

        [Fact]
        public void TheModuleMenusCountThePendingApprovals()
        {
            var morgan = Backend.Token("morgan", "morgan123");
            // A submitted change-shift request gives Jordan something to approve.
            Backend.Call(morgan, HttpMethod.Post, "/ess/attendance/changeshift", new JsonObject
            {
                ["ShiftDate"] = DateTime.Today.AddDays(400).ToString("yyyy-MM-dd"), ["ShiftName"] = "S1", ["Reason"] = "Badge count", ["IsDraft"] = false
            });
            // The expected count comes from the same server endpoint as the badge. It must be
            // above zero for the badge check to mean anything.
            var pending = (int)Backend.Call(Backend.Token("jordan", "jordan123"), HttpMethod.Get, "/menus/menus/attendanceOptionCount", null)["ApprovalCount"];
            Assert.True(pending > 0);

            LogIn("jordan", "jordan123");
            Phone.Tap("Attendance");
            Expect<AttendanceOptionPage>();
            Assert.True(Phone.WaitFor(() => Badge("My Approval") == pending.ToString()), Phone.Describe());
        }

        Backend Backend => new Backend(ServerUrl);

        /// <summary>
        /// The badge is the label bound to the option's model whose text is not the title itself.
        /// It is null when no such label is shown.
        /// </summary>
        string Badge(string option) => Phone.Views().OfType<Label>()
            .Where(label => label.BindingContext is ButtonOptionModel model && model.OptionTitle == option && label.Text != option)
            .Select(label => label.Text).FirstOrDefault();

        /// <summary>
        /// Runs on the main thread because it reads the page's binding context. It returns null
        /// while indicators are still loading.
        /// </summary>
        Models.HR.Attendance.ClockIndicatorModel Indicator() =>
            MainThread.Invoke(() => ((DashboardPage)Phone.Shown).BindingContext is ViewModels.Dashboard.DashboardOptionViewModel vm && !vm.IsFetchingIndicators ? vm.IndicatorModel : null);

        /// <summary>
        /// Today's timesheet punches for the signed-in user.
        /// </summary>
        JsonArray Punches(string token) =>
            (JsonArray)Backend.Call(token, HttpMethod.Get, "/ess/attendance/timesheet?date=" + DateTime.Today.ToString("yyyy-MM-dd"), null);

        void OpensFromTheMenu(params (string Title, Type Page)[] entries)
        {
            foreach (var (title, page) in entries)
            {
                Phone.Menu();
                // Tap is retried because the entries appear only after the menu has opened.
                Assert.True(Phone.WaitFor(() => Phone.Tap(title)), title);
                Assert.True(Phone.WaitFor(() => Phone.Shown.GetType() == page), title + "\n" + Phone.Describe());
                Phone.Settle();
            }
        }

        /// <summary>
        /// Taps the arrow beside a side menu group, which shows its entries.
        /// </summary>
        void Expand(string group)
        {
            Phone.Menu();
            // Views are read and the tap is sent on the main thread.
            MainThread.Invoke(() =>
            {
                // A group row is matched by its ClassId and must carry a gesture recognizer. The
                // tap is sent straight to that recognizer.
                var arrow = Phone.Views().OfType<StackLayout>().First(view => view.ClassId == group && view.GestureRecognizers.Count > 0);
                ((TapGestureRecognizer)arrow.GestureRecognizers[0]).SendTapped(arrow);
            });
            Phone.Menu(false);
        }
    }
}
