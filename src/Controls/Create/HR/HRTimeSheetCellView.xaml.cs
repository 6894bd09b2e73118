/*
 * A Xamarin.Forms cell for editing one timesheet entry: a from/to time pair, a remark, and a
 * project picked from an id-to-name dictionary. The owner fills the public properties and then
 * calls SetUiView to copy them into the controls. When the user edits a time, the picker handlers
 * write it back and keep From no later than To by moving the other end one hour. They then refresh
 * the working-hours labels and hand an entry snapshot to the parent HRTimeSheet through
 * ActionAddHours. Project choice and deletion also go to the parent, keyed by GuId. The two
 * FirstLoad flags make a picker's Time change update only the display, not the parent.
 */
using DaltaLio.Models.HR.EmpProjectTimesheet;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Create.HR
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HRTimeSheetCellView : StackLayout
    {
        /// <summary>
        /// While true, the next Time change of the matching picker only refreshes the labels and
        /// clears the flag; it writes nothing back and does not notify the parent.
        /// CalculateTimeFrom and CalculateTimeTo set the flag again before they move the other
        /// picker in code.
        /// </summary>
        private bool FirstLoadFromTime;
        private bool FirstLoadToTime;

        /// <summary>
        /// Key that the parent uses to tell this cell apart in the delete, hours and project
        /// callbacks.
        /// </summary>
        public string GuId { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public TimeSpan TotalTime { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Keys are project ids and values are display names; the picker holds only the names, so a
        /// selection is mapped back to an id by its value.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> ProjectList { get; set; }
        public int SelectedProjectId { get; set; }

        public HRTimeSheetCellView()
        {
            InitializeComponent();

            this.GuId = string.Empty;
            // DateTime.MinValue (0001-01-01 00:00). The handlers keep this date part and replace
            // only the time of day, so callers set the real date before SetUiView.
            this.FromTime = new DateTime();
            this.ToTime = new DateTime();
            this.TotalTime = new TimeSpan();   
            this.ProjectList = new System.Collections.Generic.Dictionary<int, string>();
            this.SelectedProjectId = 0;

            FirstLoadFromTime = true;
            FirstLoadToTime = true;
        }

        /// <summary>
        /// Call after the public properties are set. Assigning the picker times here may raise Time
        /// changes, which pass through the first-load branch of the handlers.
        /// </summary>
        public void SetUiView()
        {
            timePickerFrom.Time = this.FromTime.TimeOfDay;
            timePickerTo.Time = this.ToTime.TimeOfDay;

            editor_remark.Text = this.Remarks;

            // With no projects the picker gets no items and lbl_picker keeps whatever text it had.
            if (this.ProjectList.Count <= 0) return;

            var projectList = new System.Collections.Generic.List<string>();

            foreach (var item in this.ProjectList)
            {
                projectList.Add(item.Value);
            }

            // The items are in dictionary enumeration order, so a picker index is not a project
            // id.
            this.pickerProject.ItemsSource = projectList;

            // default setting
            if(this.SelectedProjectId != 0)
            {
                if (this.ProjectList.ContainsKey(this.SelectedProjectId))
                {
                    var projectInfo = this.ProjectList.FirstOrDefault(x => x.Key.Equals(this.SelectedProjectId));
                    this.lbl_picker.Text = projectInfo.Value;
                    this.SelectedProjectId = projectInfo.Key;
                }
                else
                {
                    this.lbl_picker.Text = "Select Project";
                    this.SelectedProjectId = 0;
                }
            }
            else
            {
                this.lbl_picker.Text = "Select Project";
                this.SelectedProjectId = 0;
            }
        }

        /// <summary>
        /// Asks for confirmation. If confirmed, casts Parent to HRTimeSheet and asks it to remove
        /// the item with this GuId.
        /// </summary>
        async void Delete_Clicked(object sender, EventArgs arg)
        {
            bool isDelete = await Application.Current.MainPage.DisplayAlert("Delete Item", "Are you sure you want to delete this item?", "Confirm", "Cancel");

            if (isDelete)
            {
                ((HRTimeSheet)this.Parent).ActionDeleteItem(this.GuId);
            }
        }

        public void FromTimePickerTapped(object sender, EventArgs e)
        {
            timePickerFrom.Focus();
        }

        public void ToTimePickerTapped(object sender, EventArgs e)
        {
            timePickerTo.Focus();
        }

        void timePickerFrom_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TimePicker timePicker = (TimePicker)sender;

            if (e.PropertyName == "Time")
            {
                TimeSpan timeSpan = timePicker.Time;
                // Formats the time as two-digit hours and minutes; for example 9:05 gives "09:05".
                string timeString = (timeSpan.Hours == 0 ? "00" : timeSpan.Hours.ToString("00")) + ":" + (timeSpan.Minutes == 0 ? "00" : timeSpan.Minutes.ToString("00"));
                this.lbl_timeFrom.Text = timeString;

                if (!this.FirstLoadFromTime)
                {
                    // Keeps FromTime's date and replaces only its time of day with the picked
                    // value.
                    this.FromTime = new DateTime(this.FromTime.Year, this.FromTime.Month, this.FromTime.Day, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                    CalculateTimeFrom();

                    HRTimeSheet parent = (HRTimeSheet)this.Parent;

                    if (parent != null)
                    {
                        // Snapshot of the whole entry; ProjectName is taken from the label, so it
                        // holds the placeholder text while no project is chosen.
                        TimesheetItemModel item = new TimesheetItemModel()
                        {
                            GuId = this.GuId,
                            FromDateTime = this.FromTime,
                            ToDateTime = this.ToTime,
                            ProjectId = this.SelectedProjectId,
                            ProjectName = this.lbl_picker.Text
                        };

                        if (parent.ActionAddHours != null)
                        {
                            parent.ActionAddHours(item);
                        }
                    }
                }
                else
                {
                    SetDisplayHours();
                    FirstLoadFromTime = false;
                }
            }
            else
            {
                // Other property changes before the first Time change show 00:00 in the label.
                if (this.FirstLoadFromTime)
                    this.lbl_timeFrom.Text = "00:00";
            }
        }

        void timePickerTo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TimePicker timePicker = (TimePicker)sender;

            if (e.PropertyName == "Time")
            {
                TimeSpan timeSpan = timePicker.Time;
                string timeString = (timeSpan.Hours == 0 ? "00" : timeSpan.Hours.ToString("00")) + ":" + (timeSpan.Minutes == 0 ? "00" : timeSpan.Minutes.ToString("00"));
                this.lbl_timeTo.Text = timeString;

                if (!this.FirstLoadToTime)
                {
                    this.ToTime = new DateTime(this.ToTime.Year, this.ToTime.Month, this.ToTime.Day, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                    CalculateTimeTo();

                    HRTimeSheet parent = (HRTimeSheet)this.Parent;

                    if (parent != null)
                    {
                        TimesheetItemModel item = new TimesheetItemModel()
                        {
                            GuId = this.GuId,
                            FromDateTime = this.FromTime,
                            ToDateTime = this.ToTime,
                            ProjectId = this.SelectedProjectId,
                            ProjectName = this.lbl_picker.Text
                        };

                        if (parent.ActionAddHours != null)
                        {
                            parent.ActionAddHours(item);
                        }
                    }
                }
                else
                {
                    SetDisplayHours();
                    FirstLoadToTime = false;
                }
            }
            else
            {
                if (this.FirstLoadToTime)
                    this.lbl_timeTo.Text = "00:00";
            }
        }

        public void CalculateTimeFrom()
        {
            // If From is later than To, To becomes From plus one hour. For example, From 10:30 and
            // To 09:00 gives To 11:30. From 23:30 gives To 00:30 on the next day, which keeps the
            // span at one hour.
            if (DateTime.Compare(this.FromTime, this.ToTime) > 0)
            {
                this.ToTime = FromTime.Add(new TimeSpan(1, 0, 0));
                // Makes the programmatic picker change below refresh the display only, instead of
                // writing To back and notifying the parent a second time.
                FirstLoadToTime = true;
                this.timePickerTo.Time = this.ToTime.TimeOfDay; 
            }

            SetDisplayHours();
        }

        public void CalculateTimeTo()
        {
            if (DateTime.Compare(this.FromTime, this.ToTime) > 0)
            {
                // Mirror of CalculateTimeFrom. For example, To 08:00 and From 09:00 gives From
                // 07:00; To 00:30 gives From 23:30 on the previous day.
                this.FromTime = ToTime.Add(new TimeSpan(-1, 0, 0));
                FirstLoadFromTime = true;
                this.timePickerFrom.Time = this.FromTime.TimeOfDay;
            }

            SetDisplayHours();
        }

        public void SetDisplayHours()
        {
            // Only the Hours and Minutes parts of the difference are shown, so any whole days are
            // dropped. For example, 09:00 to 11:15 shows 2 hour(s) and 15 minute(s).
            TimeSpan ts = this.ToTime.Subtract(this.FromTime);

            string hours = "Working hours : " + ts.Hours.ToString() + " hour(s)";
            string minutes = ts.Minutes.ToString() + " minute(s)";
            
            this.lbl_totaltimehour.Text = hours;
            this.lbl_totaltimemin.Text = minutes;
            // When the minutes part is zero, only the hours text is shown.
            this.lbl_totaltimemin.IsVisible = ts.Minutes == 0 ? false : true;
        }

        public void OnPickerTapped(object sender, EventArgs e)
        {
            this.pickerProject.Focus();
        }

        void pickerProject_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;

            // A null SelectedItem is ignored, and the label and id stay as they are.
            if (picker.SelectedItem != null)
            {
                var selected = picker.SelectedItem.ToString();
                
                if (this.ProjectList.Count > 0)
                {
                    if (this.ProjectList.ContainsValue(selected))
                    {
                        // Finds the first entry with this name. If two projects share a name, the
                        // one that enumerates first supplies the id.
                        var projectInfo = ProjectList.FirstOrDefault(x => x.Value.Equals(selected));
                        this.lbl_picker.Text = projectInfo.Value;
                        this.SelectedProjectId = projectInfo.Key;

                        HRTimeSheet parent = (HRTimeSheet)this.Parent;
                        if (parent != null && parent.ActionProjectSelected != null)
                        {
                            // Sends the parent this cell's GuId and the chosen id.
                            parent.ActionProjectSelected(this.GuId, this.SelectedProjectId);
                        }
                    }
                    else
                    {
                        this.lbl_picker.Text = "Select Project";
                        this.SelectedProjectId = 0;
                    }
                }
            }
        }
    }
}
