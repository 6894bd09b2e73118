/*
 * Lets the user choose a month and a year, with years limited to the previous and current one, and
 * publishes the choice as a date. The constructor fills both pickers, preselects today's month and
 * year, and only then attaches the change handlers. Each later pick updates its label and sends
 * the first day of the chosen month under "DateFilterChanged" through MessagingCenter. It then
 * closes the modal page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using DaltaLio.ViewModels.Filter;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Shapes;

namespace DaltaLio.Controls.HR.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimesheetSummaryDateRangeFilterView : Frame
    {
        public DateTime CurrentDate { get; private set; }
        /// <summary>
        /// Holds two years: if the current year is Y, the list is Y-1 then Y.
        /// </summary>
        readonly List<int> years = new List<int>();
        readonly List<string> months = new List<string>();
        public TimesheetSummaryDateRangeFilterView()
        {
            InitializeComponent();
            BindingContext = new DateRangeFilterViewModel();

            months = new List<string> { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

            for (int i = (DateTime.Now.Year - 1); i <= DateTime.Now.Year; i++)
            {
                years.Add(i);
            }
            CurrentDate = DateTime.Now;

            //set year source 
            yearPicker.ItemsSource = years;
            // The current year was always added by the loop, so IndexOf finds it at index 1.
            yearPicker.SelectedItem = yearPicker.ItemsSource[years.IndexOf(CurrentDate.Year)];
            yearLabel.Text = $"{CurrentDate:yyyy}";

            //set month source
            monthPicker.ItemsSource = months;
            monthPicker.SelectedItem = months[(CurrentDate.Month - 1)];
            monthLabel.Text = $"{CurrentDate:MMMM}";

            // Handlers are attached after the preselection above, so setting SelectedItem there
            // does not broadcast or close the modal.
            yearPicker.SelectedIndexChanged += Year_IndexChanged;
            monthPicker.SelectedIndexChanged += Month_IndexChanged;
        }

        void DatePickerTapped(object sender, EventArgs e)
        {
            var item = sender as StackLayout;
            // A tap on "FromDateFilter" opens the month picker; any other tapped layout opens the
            // year picker.
            if (item.ClassId == "FromDateFilter")
            {
                monthPicker.Focus();
            }
            else
            {
                yearPicker.Focus();
            }
        }

        public void Year_IndexChanged(object sender, EventArgs e)
        {
            var item = (sender as Picker).SelectedItem.ToString();
            yearLabel.Text = item;
            Broadcast();
        }

        public void Month_IndexChanged(object sender, EventArgs e)
        {
            var item = (sender as Picker).SelectedItem.ToString();
            monthLabel.Text = item;
            Broadcast();
        }

        private void Broadcast()
        {
            // The index is zero-based, so "March" gives 2 and is sent as month 3.
            int month = months.IndexOf(monthPicker.SelectedItem.ToString());
            string year = yearPicker.SelectedItem.ToString();
            Xamarin.Forms.MessagingCenter.Send<TimesheetSummaryDateRangeFilterView, DateTime>
            (this, "DateFilterChanged", new DateTime(int.Parse(year), month + 1, 1));

            // The call is not awaited, so each single pick closes the modal at once.
            Navigation.PopModalAsync(false);
        }
    }
}
