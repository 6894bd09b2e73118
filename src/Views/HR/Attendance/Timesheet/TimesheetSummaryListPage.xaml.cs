/*
 * Shows a scrolling list of attendance summaries and opens a detail page for a tapped row. The
 * constructor creates one view model and binds it to both the page and the list content. While the
 * page is visible, date filter messages are passed on to that view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ListItems.HR.Attendance.TimeSheet;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.ViewModels.HR.Attendance.TimeSheet;
using DaltaLio.Controls.List;
using DaltaLio.Controls.HR.Attendance;

namespace DaltaLio.Views.HR.Attendance.Timesheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimesheetSummaryListPage : ContentPage
    {
        private readonly AttendanceTimesheetViewModel vm;

        public TimesheetSummaryListPage()
        {
            InitializeComponent();
            // The same instance is kept in vm so the filter handler and the list share it.
            BindingContext = vm = new AttendanceTimesheetViewModel();
			SetupInfiniteListview();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

			// Filter changes are handled only while the page is shown, because OnDisappearing
			// removes this subscription, including when the detail page is pushed.
			MessagingCenter.Subscribe<TimesheetSummaryDateRangeFilterView, DateTime>(this, "DateFilterChanged", (sender, arg) =>
			{
				vm.OnFilterChange(arg);
			});
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
			MessagingCenter.Unsubscribe<TimesheetSummaryDateRangeFilterView, DateTime>(this, "DateFilterChanged");
		}

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;

			CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
			{
				return new TimesheetSummaryCell();
			});

			CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
			{
				Handle_ItemTapped(sender, args);
			};
		}

        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var model = e.Item;
            // Each item must be an AttendanceSummaryModel, or the cast throws.
            await Navigation.PushAsync(new TimeSheetSummaryDetails((AttendanceSummaryModel)model));
        }
    }
}
