/*
 * Shows one timesheet cell view per timesheet item in a vertical list, and keeps a project
 * id-to-name map that each new cell is given. UpdateProjectList fills the map,
 * RefreshTimeSheetView rebuilds every cell through AddTimeSheetView, and invoking ActionDeleteItem
 * with a GuId removes the matching cells. Fill the map before adding cells.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Create.HR
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HRTimeSheet : StackLayout
    {
        public Action<TimesheetItemModel> ActionAddHours;
        public Action<string, int> ActionProjectSelected;
        public Action<string> ActionDeleteItem;

        public Dictionary<int, string> ProjectDictionary;

        public HRTimeSheet ()
        {
            InitializeComponent ();
            // Invoking ActionDeleteItem from outside removes the rows through OnDeleteItem.
            ActionDeleteItem += OnDeleteItem;
            this.ProjectDictionary = new Dictionary<int, string>();
        }
        public void UpdateProjectList(ObservableCollection<TimeSheetProjectTypeModel> data)
        {
            if (data.Count > 0)
            {
                foreach (var d in data)
                {
                    // Ids already present are skipped, so a changed name for an existing id is not
                    // picked up.
                    if (!ProjectDictionary.ContainsKey(d.Id))
                    {
                        ProjectDictionary.Add(d.Id, d.Name);
                    }
                }
            }
            else
            {
                // The field is replaced rather than cleared, so cells created earlier are not
                // given this new dictionary.
                this.ProjectDictionary = new Dictionary<int, string>();
            }
        }
        public void AddTimeSheetView(TimesheetItemModel data)
        {
            // A null GuId becomes an empty one, so the Equals call in OnDeleteItem never runs on
            // null.
            HRTimeSheetCellView hrTimeSheetCellView = new HRTimeSheetCellView()
            {
                GuId = string.IsNullOrEmpty(data.GuId) ? "" : data.GuId,
                FromTime = data.FromDateTime,
                ToTime = data.ToDateTime,
                ProjectList = this.ProjectDictionary,
                Remarks = data.Remarks,
                SelectedProjectId = data.ProjectId
            };
            hrTimeSheetCellView.SetUiView();
            this.Children.Add(hrTimeSheetCellView);
                
        }
        public void RefreshTimeSheetView(List<TimesheetItemModel> data)
        {
            this.Children.Clear();

            if (data.Count>0)
            {
                foreach (var d in data)
                {
                    AddTimeSheetView(d);
                }
            }
        }
        void OnDeleteItem(string GuId)
        {
            // The loop walks a snapshot, so removing from Children does not shift it, and every
            // cell with that GuId is removed.
            var data = this.Children.ToList();
            if (data.Count>0)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    // The cast throws if any child is not an HRTimeSheetCellView.
                    if (((HRTimeSheetCellView)data[i]).GuId.Equals(GuId))
                    {
                        this.Children.Remove(data[i]);
                    }
                }
            }
        }
    }
}
