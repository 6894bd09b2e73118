/*
 * Backs a popup that adds or edits one project timesheet entry for a given application date. Given
 * an existing entry, the constructor selects its project and copies its id, times and remarks;
 * otherwise it picks the first project, or an empty one, with a new GUID and zero times. Setting
 * FromTime or ToTime recomputes the working-time labels, and GetTimesheetDto places both times on
 * the application date in a new entry. The applicationDate argument overrides the value set in the
 * new-entry branch.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using DaltaLio.ViewModels.Common;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.HR.Attendance.Create
{
    public class PopupAddNewTimesheetViewModel : BaseViewModel
    {
        /// <summary>
        /// Converted to int for ProjectTimesheetId: null or empty gives 0, and a non-numeric string
        /// makes Convert.ToInt32 throw inside GetTimesheetDto.
        /// </summary>
        private readonly string _applicationId;
        public ObservableCollection<TimeSheetProjectTypeModel> ProjectList { get; set; }
        public DateTime ApplicationDate { get; set; }
        public string GuId { get; set; }
        public TimeSpan TotalTime { get; set; }
        public string Remarks { get; set; }
        public TimesheetItemModel TimesheetDto { get; set; }

        private TimeSheetProjectTypeModel _selectedProject;

        public TimeSheetProjectTypeModel SelectedProject
        {
            get => _selectedProject;
            set => SetProperty(ref _selectedProject, value);
        }

        private string _totalTimeHr;
        public string TotalTimeHr
        {
            get => _totalTimeHr;
            set => SetProperty(ref _totalTimeHr, value);
        }

        private string _totalTimeMin;
        public string TotalTimeMin
        {
            get => _totalTimeMin;
            set => SetProperty(ref _totalTimeMin, value);
        }


        private TimeSpan _fromTime;
        public TimeSpan FromTime
        {
            get => _fromTime;
            set
            {
                // SetDisplayHours runs even when the value did not change.
                SetProperty(ref _fromTime, value);
                SetDisplayHours();
            }
        }

        private TimeSpan _toTime;
        public TimeSpan ToTime
        {
            get => _toTime;
            set
            {
                SetProperty(ref _toTime, value);
                SetDisplayHours();
            }
        }





        public PopupAddNewTimesheetViewModel(List<TimeSheetProjectTypeModel> projectList, string applicationId, DateTime applicationDate, TimesheetItemModel model)
        {
            ProjectList = new ObservableCollection<TimeSheetProjectTypeModel>();
            ProjectList.AddRange(projectList);
            _applicationId = applicationId;

            if (model != null)
            {
                if (ProjectList.Count > 0)
                {
                    // Null when no project matches the entry's ProjectId.
                    SelectedProject = projectList.Find(x => x.Id == model.ProjectId);
                }

                GuId = model.GuId;
                // Only the time of day is kept; the entry's own date is replaced by
                // ApplicationDate.
                FromTime = model.FromDateTime.TimeOfDay;
                ToTime = model.ToDateTime.TimeOfDay;
                Remarks = model.Remarks;
            }
            else
            {
                if (ProjectList.Count > 0)
                {
                    SelectedProject = ProjectList[0];
                }
                else
                {
                    SelectedProject = new TimeSheetProjectTypeModel();
                }

                ApplicationDate = DateTime.Now;
                GuId = Guid.NewGuid().ToString();
                // new DateTime().TimeOfDay is zero, so both times start at midnight and the labels
                // read 0 hour(s) and 0 minute(s).
                FromTime = new DateTime().TimeOfDay;
                ToTime = new DateTime().TimeOfDay;
                TimesheetDto = new TimesheetItemModel();
            }

            ApplicationDate = applicationDate;

        }

        /// <summary>
        /// The labels use only the Hours and Minutes parts of ToTime minus FromTime: 09:15 to 17:45
        /// gives 8 hour(s) and 30 minute(s). When ToTime is earlier the parts go negative, so 10:00
        /// to 08:30 gives -1 hour(s) and -30 minute(s).
        /// </summary>
        public void SetDisplayHours()
        {
            TimeSpan time = ToTime.Subtract(FromTime);
            TotalTimeHr = "Working hours : " + time.Hours.ToString() + " hour(s)";
            TotalTimeMin = time.Minutes.ToString() + " minute(s)";
        }

        public TimesheetItemModel GetTimesheetDto()
        {
            // Builds a new entry on each call and stores it in TimesheetDto. Both times sit on
            // ApplicationDate's day, so a ToTime earlier than FromTime gives an end before the
            // start rather than on the next day.
            TimesheetDto = new TimesheetItemModel()
            {
                GuId = GuId,
                FromDateTime = ApplicationDate.Date + FromTime,
                ToDateTime = ApplicationDate.Date + ToTime,
                ProjectId = SelectedProject.Id,
                ProjectName = SelectedProject.Name,
                ProjectTimesheetId = !string.IsNullOrEmpty(_applicationId) ? Convert.ToInt32(_applicationId) : 0,
                Remarks = this.Remarks
            };

            return TimesheetDto;
        }
    }
}
