/*
 * Modal page for choosing a month and year. The constructor fills the month list and the year
 * picker and preselects the passed date. The year lives in CurrentDate and the label, changed by
 * the picker or by the previous/next taps. Select closes the page and sends the first day of the
 * chosen month through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.CustomRenderer.CustomCalendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthDatePicker : ContentPage
    {
        public DateTime CurrentDate { get; private set; }
        readonly List<int> years = new List<int>();
        readonly List<string> months = new List<string>();

        public MonthDatePicker(DateTime dateTime)
        {
            InitializeComponent();
            months = new List<string>(new[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" });
            monthCollection.ItemsSource = months;
            // Years start at 2000 and stop one short of the year twenty years from now.
            for (int i = 2000; i < DateTime.Now.AddYears(20).Year; i++)
            {
                years.Add(i);
            }
            PickerYear.ItemsSource = years;
            // DateTime.Month is 1-based and the list is 0-based, so March (3) selects index 2,
            // "Mar".
            monthCollection.SelectedItem = months[dateTime.Month - 1];
            // Relies on dateTime.Year falling inside the generated year range.
            PickerYear.SelectedItem = PickerYear.ItemsSource[years.IndexOf(dateTime.Year)];
            CurrentDate = dateTime;
            dateLabel.Text = string.Format("{0:yyyy}", CurrentDate);
        }
        public void Year_IndexChanged(object sender, EventArgs e)
        {
            var yearString = (sender as Picker).SelectedItem.ToString();
            dateLabel.Text = yearString;
            // Only the year of CurrentDate is used later; the month comes from monthCollection.
            CurrentDate = new DateTime(int.Parse(yearString), 4, 1);
        }
        public void CurrentYearTapped(object sender, EventArgs arg)
        {
            PickerYear.Focus();
        }
        public void PrevYearTapped(object sender, EventArgs arg)
        {
            // Changes only CurrentDate and the label; the picker selection stays as it was.
            CurrentDate = CurrentDate.AddYears(-1);
            dateLabel.Text = string.Format("{0:yyyy}", CurrentDate);
        }
        public void NextYearTapped(object sender, EventArgs arg)
        {
            CurrentDate = CurrentDate.AddYears(1);
            dateLabel.Text = string.Format("{0:yyyy}", CurrentDate);
        }
        public async void OnSelectClicked(object sender, EventArgs arg)
        {
            var monthStr = monthCollection.SelectedItem.ToString();
            var monthid = months.IndexOf(monthStr);
            await Navigation.PopModalAsync(false);
            // monthid + 1 turns the list index back into a 1-based month, and the day is always 1.
            MessagingCenter.Send(this, "OnMonthYearSelected", new DateTime(CurrentDate.Year, monthid + 1, 1));
        }
        public void OnCloseBtnClick(object sender, EventArgs arg)
        {
            Navigation.PopModalAsync(false);
        }
    }
}
