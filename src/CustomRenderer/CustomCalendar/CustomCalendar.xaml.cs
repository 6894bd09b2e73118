/*
 * Shows a month grid of tappable day cells, with a dot on days of the displayed month that appear
 * in ItemsSource. The constructor builds the weekday header in dateGrid, then fills calendarGrid.
 * It refills the grid when ItemsSource is replaced, when the previous or next button is tapped,
 * and when a month arrives through the "OnMonthYearSelected" message. The month changes go through
 * UpdateDate and then call ChangeMonthAction. A tap restyles the cell kept in prevFrame and
 * prevEvent, highlights the new cell, remembers it there and reports it through SelectDateAction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DaltaLio.Models.General.Calendar;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DaltaLio.CustomRenderer.CustomCalendar
{
    public partial class CustomCalendar : ContentView
    {
        /// <summary>
        /// Called after each day tap with that cell's model, only when it has been set.
        /// </summary>
        public Action<CalendarEventModel> SelectDateAction;
        /// <summary>
        /// Called with the new CurrentDate after every month change, so the host can load that
        /// month's dates.
        /// </summary>
        public Action<DateTime> ChangeMonthAction;
        /// <summary>
        /// Only its year and month choose the grid shown; its day is kept, clamped, when the month
        /// changes.
        /// </summary>
        public DateTime CurrentDate { get; set; }

        /// <summary>
        /// Rebuilds only when the ItemsSource property itself is replaced; changing the existing
        /// collection in place does not come through here.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == ItemsSourceProperty.PropertyName)
            {
                PopulateCalendarDays();
            }

            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Dates that have activities; PopulateCalendarDays compares only their Day, not their
        /// month or year.
        /// </summary>
        public ObservableCollection<DateTime> ItemsSource
        {
            get => (ObservableCollection<DateTime>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        /// <summary>
        /// Defaults to null; PopulateCalendarDays then uses an empty collection.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(ObservableCollection<DateTime>),
            typeof(CustomCalendar),
            null);

        /// <summary>
        /// While true, PrevMonthTapped and NextMonthTapped return at once.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
            nameof(IsBusy),
            typeof(bool),
            typeof(CustomCalendar),
            null);

        /// <summary>
        /// The last tapped cell and its model, kept so the next tap can restore that cell's look.
        /// PopulateCalendarDays does not reset them.
        /// </summary>
        private Frame prevFrame;
        private CalendarEventModel prevEvent;

        /// <summary>
        /// Sunday first, matching the DayOfWeek enum names, so an entry's index is its grid column;
        /// the first three letters form the header labels.
        /// </summary>
        private readonly string[] DaysOfWeek = new[]
        {
            "Sunday",
            "Monday",
            "Tuesday",
            "Wednesday",
            "Thursday",
            "Friday",
            "Saturday"
        };

        public CustomCalendar()
        {
            // Must run first, because dateLabel, dateGrid and calendarGrid come from the XAML.
            InitializeComponent();

            CurrentDate = DateTime.Now;
            dateLabel.Text = $"{CurrentDate:MMMM yyyy}";

            // Runs before PopulateCalendarDays so calendarGrid already has its seven columns.
            InitializeDays();
            PopulateCalendarDays();

            MessagingCenter.Subscribe<MonthDatePicker, DateTime>(
                this,
                "OnMonthYearSelected",
                (sender, arg) =>
                {
                    // Clamps the kept day, since DateTime throws on an invalid day: from January
                    // 31, picking February 2023 gives February 28.
                    CurrentDate = new DateTime(arg.Year, arg.Month, Math.Min(CurrentDate.Day, DateTime.DaysInMonth(arg.Year, arg.Month)));
                    UpdateDate();
                    ChangeMonthAction(CurrentDate);
                }
            );
        }

        private void InitializeDays()
        {
            // Make sure its empty
            dateGrid.Children.Clear();
            // Clearing first lets this run again without doubling the columns or labels.
            dateGrid.ColumnDefinitions.Clear();
            calendarGrid.ColumnDefinitions.Clear();
            int col = 0;
            foreach (var day in DaysOfWeek)
            {
                dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                calendarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                var label = new Label
                {
                    Text = day.Substring(0, 3).ToUpper(),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 8),
                    FontFamily = "AppFontMedium"
                };
                // All header labels share row 0, one per column.
                dateGrid.Children.Add(label, col, 0);
                col++;
            }

            // Add grid line
            BoxView boxView = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray,
            };
            // The one-pixel box spans all seven columns at the bottom of row 0 as a rule under the
            // header.
            dateGrid.Children.Add(boxView, 0, 0);
            Grid.SetColumnSpan(boxView, 7);
        }

        /// <summary>
        /// activities holds the ItemsSource dates whose Day matches this date. The dot is shown
        /// only if that list is non-empty and the date is in CurrentDate's month, so days from the
        /// adjacent months never get one.
        /// </summary>
        private View GetDayView(DateTime date, List<DateTime> activities = null)
        {
            bool isCurrentMonth = date.Month == CurrentDate.Month;
            bool hasActivities = activities.Count() > 0 && isCurrentMonth;
            Frame dayFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                HeightRequest = 40,
                HasShadow = false,
                Padding = 0,
                CornerRadius = 20,
                IsClippedToBounds = true,
                BackgroundColor = Color.Transparent,
            };

            // Today gets a white fill and a border; Day_Tapped restores the white fill when the
            // selection moves away.
            if (date.Date == DateTime.Now.Date)
            {
                dayFrame.BorderColor = Color.FromHex("dddddd");
                dayFrame.BackgroundColor = Color.White;
            }
            var stackLayout = new FlexLayout
            {
                Padding = new Thickness(0),
                AlignItems = FlexAlignItems.Center,
                JustifyContent = FlexJustify.Center,
                Direction = FlexDirection.Column,
            };
            // The ClassId values "dayLabel" and "ellipse" are how Day_Tapped finds these children
            // to restyle.
            var dayLabel = new Label
            {
                Text = $"{date.Day}" ?? "",
                FontSize = 13,
                Margin = new Thickness(0, -4, 0, 0),
                TextColor = isCurrentMonth ? Color.FromHex("4c4c4c") : Color.LightGray,
                FontFamily = "AppFontMedium",
                ClassId = "dayLabel",
                HorizontalTextAlignment = TextAlignment.Center
            };
            stackLayout.Children.Add(dayLabel);

            var ellipse = new Ellipse
            {
                WidthRequest = 6,
                HeightRequest = 6,
                StrokeThickness = 0,
                Margin = new Thickness(0, 0, 0, -6),
                ClassId = "ellipse",
                Fill = new SolidColorBrush(Color.FromHex("38CAE9")),
            };

            if (hasActivities)
            {
                stackLayout.Children.Add(ellipse);
            }

            // Records the cell's state so Day_Tapped can restore its colours later; Activities is
            // left null.
            var dateEvent = new CalendarEventModel
            {
                ApplicationDate = date,
                HasActivities = hasActivities,
                Activities = null,
                IsCurrentMonth = isCurrentMonth
            };

            // The model rides as CommandParameter and arrives as TappedEventArgs.Parameter in
            // Day_Tapped.
            var tapGestureRecognizer = new TapGestureRecognizer
            {
                CommandParameter = dateEvent,
            };

            tapGestureRecognizer.Tapped += Day_Tapped;

            dayFrame.Content = stackLayout;
            dayFrame.GestureRecognizers.Add(tapGestureRecognizer);

            return dayFrame;
        }

        /// <summary>
        /// First undoes the previous selection, then highlights the tapped cell, then stores it as
        /// the new previous cell.
        /// </summary>
        private void Day_Tapped(object sender, EventArgs a)
        {
            CalendarEventModel dateEvent = (CalendarEventModel)((TappedEventArgs)a).Parameter;

            if (prevFrame != null && prevEvent != null)
            {
                // ApplicationDate is built from year, month and day only, so it is midnight and
                // equals today's Date for today's cell.
                prevFrame.BackgroundColor = prevEvent.ApplicationDate == DateTime.Now.Date ? Color.White : Color.Transparent;
                var stackLayout = (prevFrame.Content as FlexLayout);
                foreach (var child in stackLayout.Children)
                {
                    if (child.ClassId == "ellipse")
                    {
                        (child as Ellipse).Fill = new SolidColorBrush(prevEvent.HasActivities ? Color.FromHex("38CAE9") : Color.Transparent); ;
                    }

                    if (child.ClassId == "dayLabel")
                    {
                        (child as Label).TextColor = prevEvent.IsCurrentMonth ? Color.FromHex("4c4c4c") : Color.LightGray;
                    }
                }
            }

            // The recognizer is attached to the day Frame, so the sender is that Frame.
            var selectedFrame = sender as Frame;

            selectedFrame.BackgroundColor = Color.FromHex("#2e8cdc");

            var selectedStackLayout = (selectedFrame.Content as FlexLayout);
            foreach (var child in selectedStackLayout.Children)
            {
                // Only cells with activities contain an ellipse; on the selected cell it turns
                // white against the blue fill.
                if (child.ClassId == "ellipse")
                {
                    (child as Ellipse).Fill = new SolidColorBrush(dateEvent.HasActivities ? Color.White : Color.Transparent); ;
                }

                if (child.ClassId == "dayLabel")
                {
                    (child as Label).TextColor = Color.White;
                }
            }

            prevFrame = selectedFrame;
            prevEvent = dateEvent;

            if (SelectDateAction != null)
            {
                SelectDateAction((CalendarEventModel)((TappedEventArgs)a).Parameter);
            }
        }

        private void ToggleFrames(Frame frame, bool isSelected)
        {
            frame.BackgroundColor = isSelected ? Color.FromHex("#3695D3") : Color.Transparent;

            foreach (var view in (prevFrame.Content as StackLayout).Children)
            {
                if (view.ClassId == "dayLabel")
                {
                }
            }
        }

        /// <summary>
        /// Fills six-or-fewer rows of seven. Example, March 2024: the 1st is a Friday (column 5)
        /// and February has 29 days, so February 25 to 29 fill columns 0 to 4. March 1 to 31 run
        /// from row 0, column 5, to row 5, column 0. March 31 is a Sunday, so April 1 to 6 fill
        /// columns 1 to 6 of that row.
        /// </summary>
        private void PopulateCalendarDays()
        {
            calendarGrid.Children.Clear();

            var firstDayOfTheMonth = new DateTime(CurrentDate.Year, CurrentDate.Month, 1);
            var lastDayOfMonth = firstDayOfTheMonth.AddMonths(1).AddDays(-1);
            var lastDayOfPrevMonth = firstDayOfTheMonth.AddDays(-1);

            var numDaysInCurrentMonth = lastDayOfMonth.Day;
            var firstDay = firstDayOfTheMonth.DayOfWeek;
            var numDaysInPrevMonth = lastDayOfPrevMonth.Day;
            // Matching the lower-cased enum name against DaysOfWeek gives the column, 0 for
            // Sunday.
            var dayColumn = Array.FindIndex(DaysOfWeek, day => day.ToLower() == firstDay.ToString().ToLower());
            var lastDay = lastDayOfMonth.DayOfWeek;
            var lastDayColumn = Array.FindIndex(DaysOfWeek, day => day.ToLower() == lastDay.ToString().ToLower());

            var activities = ItemsSource ?? new ObservableCollection<DateTime>();

            int row = 0;
            int col = 0;

            // Leading days from the previous month are added only when the month does not start on
            // a Sunday.
            if (dayColumn > 0)
            {
                var daysLastMonth = numDaysInPrevMonth - (dayColumn - 1);
                // AddMonths gives the previous month's year too, so January shows the prior
                // December.
                var selectedMonth = CurrentDate.AddMonths(-1);
                for (int day = daysLastMonth; day <= numDaysInPrevMonth; day++)
                {
                    var date = new DateTime(selectedMonth.Year, selectedMonth.Month, day);
                    calendarGrid.Children.Add(
                        GetDayView(date, activities.Where(x => x.Day == day).ToList()),
                        col,
                        row
                    );
                    col++;
                }
            }

            row = 0;
            // Current-month days continue right after the leading days on row 0.
            col = dayColumn == 0 ? 0 : dayColumn;

            for (int day = 1; day <= numDaysInCurrentMonth; day++)
            {
                var date = new DateTime(CurrentDate.Year, CurrentDate.Month, day);
                calendarGrid.Children.Add(GetDayView(date, activities.Where(x => x.Day == day).ToList()), col, row);
                col++;

                // Wraps to the next row after Saturday's column.
                if (col == 7)
                {
                    row++;
                    col = 0;
                }
            }

            // Adds only enough days to finish the last row. If the month ends on Saturday this is
            // 1 and the loop adds nothing, because the wrap above has already moved to a new row.
            var numOfDaysInNextMonth = 7 - lastDayColumn;
            var selectedNextMonth = CurrentDate.AddMonths(1);
            for (int day = 1; day < numOfDaysInNextMonth; day++)
            {
                var date = new DateTime(selectedNextMonth.Year, selectedNextMonth.Month, day);
                calendarGrid.Children.Add(
                    GetDayView(date, activities.Where(x => x.Day == day).ToList()),
                    col,
                    row
                );
                col++;
            }
        }

        /// <summary>
        /// The chosen month is not returned here; it comes back through the "OnMonthYearSelected"
        /// subscription set up in the constructor.
        /// </summary>
        public async void CurrentMonthTapped(object sender, EventArgs arg)
        {
            await Navigation.PushModalAsync(new MonthDatePicker(CurrentDate), false);
        }

        public void PrevMonthTapped(object sender, EventArgs arg)
        {
            if (IsBusy == true)
            {
                return;
            }

            // AddMonths clamps the day, for example March 31, 2024 becomes February 29.
            CurrentDate = CurrentDate.AddMonths(-1);
            // Empties the existing collection in place, which does not trigger OnPropertyChanged.
            // UpdateDate then rebuilds without dots until the host, told through
            // ChangeMonthAction, supplies the new month's dates.
            ItemsSource.Clear();
            UpdateDate();
            ChangeMonthAction(CurrentDate);
        }

        public void NextMonthTapped(object sender, EventArgs arg)
        {
            if (IsBusy == true)
            {
                return;
            }

            // Mirrors PrevMonthTapped one month forward.
            CurrentDate = CurrentDate.AddMonths(1);
            ItemsSource.Clear();
            UpdateDate();
            ChangeMonthAction(CurrentDate);
        }

        /// <summary>
        /// Shared by all month changes; it keeps the header text and the grid on the same month.
        /// </summary>
        private void UpdateDate()
        {
            dateLabel.Text = $"{CurrentDate:MMMM yyyy}";
            PopulateCalendarDays();
        }
    }
}
