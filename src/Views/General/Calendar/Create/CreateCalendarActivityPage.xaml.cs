/*
 * Builds the screen for creating a calendar activity on a given date, with its view model created
 * from that date. Submitting goes through the view model's SubmitActions event; on success the
 * page shows the result message and pops itself. Tapping attendees opens EmployeeListSelectionPage
 * with the current attendees, and the chosen list comes back as an "EmployeeListSelectionChanged"
 * message that replaces them. The subscription made in the constructor is removed in
 * OnBackButtonPressed.
 */
using DaltaLio.Helpers;
using DaltaLio.ListItems.General.Calendar;
using DaltaLio.Models.Common;
using DaltaLio.Models.General.Calendar;
using DaltaLio.ViewModels.General.Calendar;
using DaltaLio.Views.Common;
using DaltaLio.Views.General.Workforce.Selection;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Calendar.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateCalendarActivityPage : BaseViewPage<CreateCalendarActivityViewModel>
    {
        public CreateCalendarActivityPage(DateTime selectedDate) : base(new CreateCalendarActivityViewModel(selectedDate))
        {
            InitializeComponent();
            ViewModel.SubmitActions += ResultCreateActivity;
            // The message is received only from an EmployeeListSelectionPage sender that sends a
            // List of EmployeeDetailsModel under this exact name.
            MessagingCenter.Subscribe<EmployeeListSelectionPage, System.Collections.Generic.List<EmployeeDetailsModel>>(this, "EmployeeListSelectionChanged", EmployeeListSelectionChanged);
        }

        protected override bool OnBackButtonPressed()
        {
            // These type arguments and the message name must match the Subscribe call, or the
            // subscription stays in place.
            MessagingCenter.Unsubscribe<EmployeeListSelectionPage, System.Collections.Generic.List<EmployeeDetailsModel>>(this, "EmployeeListSelectionChanged");

            return base.OnBackButtonPressed();
        }

        public void AttendeesTapped(object sender, EventArgs args)
        {
            Navigation.PushAsync(new EmployeeListSelectionPage(ViewModel.Attendees));
        }

        private void RemoveEmployeeTapped(EmployeeDetailsModel employee)
        {
            ViewModel.Attendees.Remove(employee);
        }

        private void ResultCreateActivity(DaltaLio.RestApiClient.ResourceClient<object> result)
        {
            // SubmitResult is given the callback that shows the result's Message and then leaves
            // the page.
            SubmitResult(result, async r =>
            {
                await DisplayAlert(
                    "Success",
                    r.Message,
                    "OK");
                await Navigation.PopAsync();
            });
        }

        private void EmployeeListSelectionChanged(EmployeeListSelectionPage sender, System.Collections.Generic.List<EmployeeDetailsModel> arg)
        {
            ViewModel.UpdateAttendees(arg);
        }

        private void DateTapped(object sender, EventArgs args)
        {
            // ClassId picks the picker to open, and any label other than "toDateLabel" opens the
            // from-date picker.
            if ((sender as Label).ClassId == "toDateLabel")
                toDatePicker.Focus();
            else
                fromDatePicker.Focus();
        }

        private void TimeTapped(object sender, EventArgs args)
        {
            if ((sender as Label).ClassId == "toTimeLabel")
                toTimePicker.Focus();
            else
                fromTimePicker.Focus();
        }

        private async void RemoveEmployeeTapped(object sender, System.EventArgs e)
        {
            var employee = (EmployeeDetailsModel)((CalendarEmployeeCell)sender).BindingContext;

            // The attendee is removed only when the user picks Confirm.
            if (await DisplayAlert("Remove Attendee", "Are you sure you want to remove " + employee.Name + "?", "Confirm", "Cancel"))
                ViewModel.RemoveAttendee(employee);
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // At most one reminder stays selected. For example, selecting A and then B drops A at
            // index 0, leaving only B in SelectedReminders.
            ViewModel.SelectedReminders.Clear();

            if (collectionView.SelectedItems.Count > 1)
                collectionView.SelectedItems.Remove(collectionView.SelectedItems[0]);

            if (collectionView.SelectedItems.Count == 1)
                ViewModel.SelectedReminders.Add(collectionView.SelectedItems[0] as CalendarReminderModel);
        }

        private void ToggleSendAlert_Tapped(object sender, System.EventArgs e) => ViewModel.IsSendAlert = !ViewModel.IsSendAlert;
    }
}
