/*
 * Exercises the app's filters: status and date filters on leave submissions, the dropdowns on the
 * claim summary and the sales person filter on invoice submissions. It also checks the order of
 * leave approvals and the warning when a single-choice filter is left empty. Each test logs in,
 * walks to a list and checks what stays visible after a filter changes.
 */
using System;
using System.Linq;
using DaltaLio.Controls.Filter;
using DaltaLio.Helpers.Enums;
using DaltaLio.ViewModels.HR.Leave.Submission;
using DaltaLio.ViewModels.Sales.KPI;
using DaltaLio.Views.Filter;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.HR.Claim;
using DaltaLio.Views.HR.Leave;
using DaltaLio.Views.HR.Leave.Approval;
using DaltaLio.Views.HR.Leave.Submission;
using DaltaLio.Views.Sales.Invoice;
using DaltaLio.Views.Sales.Invoice.Submission;
using DaltaLio.Views.Sales.KPI;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    public class FilterTests : AppTest
    {
        [Fact]
        public void StatusAndDateRangeFiltersNarrowTheLeaveSubmissions()
        {
            // Seeds a pending leave for sam on a weekday chosen by the helper, so "Pending" is on
            // the list before filtering.
            ApprovalAttachmentTests.ServerCalls.ApplyLeave("sam", ApprovalAttachmentTests.ServerCalls.FreeWeekday());
            LogIn();
            Assert.True(Phone.Tap("Absence"));
            Expect<LeaveOptionPage>();
            Assert.True(Phone.Tap("My Submission"));
            Expect<LeaveSubmissionPage>();
            See("Pending");

            Assert.True(Phone.Tap("ic_top_filter.png"));
            Expect<ReusableFilterPage>();
            See("Cancelled");
            // The log condition is made before the filter is applied and waited on afterwards, so
            // the page's badge update is also seen.
            var filtered = ApprovalAttachmentTests.Logged("badge LeaveSubmissionPage *");
            // After choosing the second status option and confirming, no pending leave may remain
            // in the list.
            Assert.True(Phone.TapItem(1));
            Assert.True(Phone.Tap("OK"));
            var list = (LeaveSubmissionViewModel)Expect<LeaveSubmissionPage>().BindingContext;
            Assert.True(Phone.WaitFor(() => list.Items.All(leave => leave.StatusCode != StatusEnum.ApprovalStatusEnum.PENDING)), Phone.Describe());
            Assert.True(Phone.WaitFor(filtered));

            // The test expects tomorrow in the first date picker to empty the list.
            Assert.True(Phone.SetDate(0, DateTime.Today.AddDays(1)));
            See("Opps! No records found");
        }

        [Fact]
        public void TheDropdownFiltersSwitchTheClaimSummary()
        {
            LogIn();
            Assert.True(Phone.Tap("Claim"));
            Assert.True(Phone.Tap("Summary"));
            var page = Expect<ClaimSummaryPage>();
            See("Outpatient");

            // The pickers are hidden; the device opens them from the dropdown rows.
            var dropdowns = (MultipleDropdownFilterView)page.FindByName("ClaimTypeFilterView");
            // Index 1 of each picker switches the claim type shown along with its total.
            dropdowns.FirstFilterPicker.SelectedIndex = 1;
            See("Mileage");
            See("2000");
            dropdowns.SecondFilterPicker.SelectedIndex = 1;
            See("Parking and Toll");
            See("1000");
        }

        [Fact]
        public void TheSalesFilterOffersTheServersSalesPersonsAndFiltersByThem()
        {
            // The SELSAVIK customer gives the home layout that has the Sales entry.
            LogIn(customer: CustomerEnumType.SELSAVIK);
            Assert.True(Phone.Tap("Sales"));
            Assert.True(Phone.Tap("Sales Invoice"));
            Expect<InvoiceOptionPage>();
            Assert.True(Phone.Tap("My Submission"));
            Expect<InvoiceSubmissionMonthPage>();
            See("record(s)");

            // Jordan, at index 1, has no invoices here; choosing Sam at index 0 brings the records
            // back.
            PickSalesPerson(1, "Jordan Blake");
            See("Opps! No records found");

            PickSalesPerson(0, "Sam Rivera");
            See("record(s)");
        }

        /// <summary>
        /// Opens the invoice filter, then its sales person list, picks the row at index and
        /// confirms both pages, checking the chosen name before the second OK.
        /// </summary>
        void PickSalesPerson(int index, string name)
        {
            Assert.True(Phone.Tap("ic_top_filter.png"));
            Expect<SalesOrderFilterPage>();
            Assert.True(Phone.Tap("ic_arrow_down_1.png"));
            Expect<ReusableFilterPage>();
            See("Jordan Blake");
            Assert.True(Phone.TapItem(index));
            Assert.True(Phone.Tap("OK"));
            Expect<SalesOrderFilterPage>();
            See(name);
            Assert.True(Phone.Tap("OK"));
            Expect<InvoiceSubmissionMonthPage>();
        }

        [Fact]
        public void ApprovalListsStartFromTheOldestPendingApproval()
        {
            LogIn("alex", "alex123");
            Assert.True(Phone.Tap("Absence"));
            var options = Expect<LeaveOptionPage>();
            // Waits until the approval badge shows a count, so My Approval has data before it
            // opens.
            Assert.True(Phone.WaitFor(() => ((ViewModels.Common.MenuOptionsBadgeViewModel)options.BindingContext).MenuBadgeModel.ApprovalCount > 0));
            Assert.True(Phone.Tap("My Approval"));
            Expect<LeaveApprovalListPage>();

            // The first request shown is dated 40 days back, the oldest pending one, not the
            // newest.
            See($"[date] {DateTime.Today.AddDays(-40):yyyy-MM-dd}");
            See("Jordan Blake");
            See("Unpaid Leave");
        }

        [Fact]
        public void ASingleChoiceFilterWithNothingChosenStaysOpen()
        {
            LogIn(customer: CustomerEnumType.SELSAVIK);
            Assert.True(Phone.Tap("Sales"));
            Assert.True(Phone.Tap("Sales KPI"));
            var kpi = Expect<KpiPage>();
            Assert.True(Phone.Tap("View BY"));
            Expect<ReusableFilterPage>();

            var warned = ApprovalAttachmentTests.Logged("alert No Selected Filter: Please select at least one item -> OK");
            // After this tap nothing is chosen, so OK must warn and the filter page must stay
            // open.
            Assert.True(Phone.TapItem(0));
            Assert.True(Phone.Tap("OK"));

            Assert.True(Phone.WaitFor(warned));
            Expect<ReusableFilterPage>();
            // The KPI page keeps its earlier "All" choice.
            Assert.Equal("All", ((KpiViewModel)kpi.BindingContext).SelectedSalesPerson.FilterTitle);
        }
    }
}
