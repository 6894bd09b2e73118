/*
 * Shows the activities for one calendar date and opens a detail page for a tapped activity. A host
 * calls ReloadEvents with the date's model and filters. The page clears the view model's Events,
 * then either shows the empty label or asks the view model to load that date's items. Taps
 * navigate according to the activity's type, and the close handler clears Events and hides the
 * view.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.General.Calendar;
using DaltaLio.ViewModels.General.Calendar;
using DaltaLio.Views.HR.Attendance.Submission;
using DaltaLio.Views.HR.Leave.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarEventPage : ContentView
    {
        CalendarEventViewModel vm;
        /// <summary>
        /// Set false while a detail page is being pushed, so repeated taps during navigation do not
        /// push several pages.
        /// </summary>
        bool _canNavigate;

        public CalendarEventPage()
        {
            _canNavigate = true;

            InitializeComponent();
            BindingContext = vm = new CalendarEventViewModel();
        }
       
        public void ReloadEvents(CalendarEventModel calendarEventModel, ObservableCollection<FilterModel> filters)
        {
            // Abbreviated month name, day without a leading zero and four-digit year.
            dateLabel.Text = String.Format("{0:MMM d, yyyy}", calendarEventModel.ApplicationDate);
          
            // Cleared first so that items from the previously shown date never remain, whether or
            // not new items load.
            vm.Events.Clear();
            if (calendarEventModel.HasActivities)
            {
                emptyLabel.IsVisible = false;
                vm.OnLoadItemsAsync(calendarEventModel.ApplicationDate, filters);
            }
            else{
                emptyLabel.IsVisible = true;
            }
        }

        public async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {             
                _canNavigate = false;

                var selectedItem = (CalendarActivityModel)e.Item;

                // Types not listed here push no page, and the flag is still reset below.
                switch (selectedItem.DayTypeEnum)
                {
                    case CalendarEnum.CalendarResourceTypeEnum.LEAVE:
                        await Navigation.PushAsync(new LeaveDetailsPage(DetailApprovalRouteModel.FromCalendar(selectedItem.ResourceId)));
                        break;

                    case CalendarEnum.CalendarResourceTypeEnum.CHANGE_SHIFT:
                        await Navigation.PushAsync(new ChangeShiftDetailsPage(DetailApprovalRouteModel.FromCalendar(selectedItem.ResourceId)));
                        break;

                    case CalendarEnum.CalendarResourceTypeEnum.BIRTHDAY:
                        await Navigation.PushAsync(new BirthdayDetailsPage(selectedItem));
                        break;

                    case CalendarEnum.CalendarResourceTypeEnum.ACTIVITY:
                        await Navigation.PushAsync(new CalendarActivityDetailsPage(selectedItem.ResourceId));
                        break;
                }

                _canNavigate = true;
            }
        }

        public async void OnCloseBtnTapped(object sender, EventArgs ea)
        {
            // Clearing here means a reopened view starts empty until ReloadEvents runs again.
            vm.Events.Clear();
            IsVisible = false;
        }

    }
}
