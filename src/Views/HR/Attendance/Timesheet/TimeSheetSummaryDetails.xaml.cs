/*
 * Shows timesheet details for one attendance summary: a view model built from the summary becomes
 * the page's binding context, then the infinite list's content shares that view model and renders
 * each row as a summary detail cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.HR.Attendance.TimeSheet;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.ListItems.HR.Attendance.TimeSheet;

namespace DaltaLio.Views.HR.Attendance.Timesheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetSummaryDetails : ContentPage
    {
        private AttendanceTimesheetDetailsViewModel vm;

        public TimeSheetSummaryDetails(AttendanceSummaryModel summaryModel)
        {
            InitializeComponent();

            BindingContext = vm = new AttendanceTimesheetDetailsViewModel(summaryModel);
            // Must run after InitializeComponent and the vm assignment, since it uses both the
            // XAML-created list and vm.
            SetupInfiniteListview();
        }

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => new TimesheetSummaryDetailCell());
        }
    }
}
