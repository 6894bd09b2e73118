/*
 * Shows a date picker and the total working time of a list of timesheet items. Callers push items
 * through ActionTimesheets, which sums their hours and minutes into TotalWorkingTime and writes
 * the hour and minute labels. Dates flow both ways through ActionSelectedDate: raising it sets the
 * picker, and a change on the picker raises it.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmpProjDateFilterView : StackLayout
    {
        /// <summary>
        /// Multicast delegate that starts with RefreshTimesheetList, so handlers added with += run
        /// alongside it.
        /// </summary>
        public Action<ObservableCollection<TimesheetItemModel>> ActionTimesheets;

        /// <summary>
        /// Starts with SetSelectedDate, so raising it from the picker handler writes the date back
        /// to the picker before any later-added handlers run.
        /// </summary>
        public Action<DateTime> ActionSelectedDate;

        /// <summary>
        /// Reset to zero when an empty list is shown.
        /// </summary>
        public TimeSpan TotalWorkingTime;

        public EmpProjDateFilterView()
        {
            //Initialize the elements at XAML page
            InitializeComponent();

            //Initialize action methods
            ActionTimesheets += RefreshTimesheetList;
            ActionSelectedDate += SetSelectedDate;

            setDatePicker.Date = DateTime.Now;
        }

        public void RefreshTimesheetList(ObservableCollection<TimesheetItemModel> data)
        {
            // data must not be null, as Count is read first.
            if (data.Count > 0)
            {
                //Calculating total working time
                int totalWorkingHours = 0;
                int totalWorkingMins = 0;

                foreach (var timesheet in data)
                {
                    totalWorkingHours += timesheet.WorkingHours.Hours;
                    totalWorkingMins += timesheet.WorkingHours.Minutes;
                }

                // TimeSpan carries extra minutes into hours, e.g. 7 h and 90 min become 8:30.
                TotalWorkingTime = new TimeSpan(totalWorkingHours, totalWorkingMins, 0);

                // Past 24 hours the total spills into Days; e.g. 30 hours is 1 day 6 hours, shown
                // as 6 + 24 = 30.
                if (TotalWorkingTime.Days > 0)
                {
                    //Getting the times in hours
                    int totalHoursInDays = TotalWorkingTime.Days * 24;

                    lbl_hour.Text = (TotalWorkingTime.Hours + totalHoursInDays).ToString() + " hour(s)";
                }
                else
                {
                    lbl_hour.Text = TotalWorkingTime.Hours.ToString() + " hour(s)";
                }

                //Check for remaining minutes
                lbl_minute.Text = TotalWorkingTime.Minutes.ToString() + " minute(s)";
                // The minute label is hidden when the total is whole hours.
                lbl_minute.IsVisible = TotalWorkingTime.Minutes != 0;

            }
            else
            {
                TotalWorkingTime = new TimeSpan(0, 0, 0);
                lbl_hour.Text = "- hour(s)";
                lbl_minute.Text = "";
                lbl_minute.IsVisible = false;
            }
        }


        //Updating the selected date
        private void SetSelectedDate(DateTime data)
        {
            setDatePicker.Date = data;
        }

        //The event handler for picking the datetime
        private void PickerDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            var picker = (DatePicker)sender;

            //Passes on the newly selected date
            if (picker.ClassId.Equals(setDatePicker.ClassId))
            {
                if (ActionSelectedDate != null)
                {
                    ActionSelectedDate(setDatePicker.Date);
                }
            }
        }

        void StackDatePickerTapped(object sender, EventArgs e)
        {
            // Tapping the surrounding stack hands focus to the picker.
            setDatePicker.Focus();
        }
    }
}
