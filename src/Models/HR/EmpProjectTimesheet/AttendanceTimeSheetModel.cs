/*
 * Models a project timesheet built on an attendance record, along with its individual time
 * entries, a request spanning those entries, and a project lookup item.
 * GetProjectTimesheetApprovalDetails formats the entries, the working duration, and the approval
 * and cancellation chains held by the attendance base into an ApprovalDetailsModel.
 * TimesheetItemModel derives its hours from its two timestamps. TimesheeteRequestDto derives its
 * overall range from its ProjectItems on every read.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Attendance;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.EmpProjectTimesheet
{
    public class AttendanceTimeSheetModel : AttendanceModel
    {

        /// <summary>
        /// Excluded from JSON; it controls whether the approval view includes approver chains and
        /// superior comments.
        /// </summary>
        [JsonIgnore]
        public bool IsViewFromCalendar { get; set; }

        public List<TimesheetItemModel> TimeSheetList { get; set; }

        /// <summary>
        /// TimeSheetList must be assigned before the call, because its Count is read without a null
        /// check. When isForApproval or IsViewFromCalendar is true, the superior comments are left
        /// out.
        /// </summary>
        public ApprovalDetailsModel GetProjectTimesheetApprovalDetails(bool isForApproval)
        {
            var ApprovalDetails = new ApprovalDetailsModel();
            // Fixed at 3, the number of fields (date, working hours, requested on) added before
            // the optional superior comments.
            ApprovalDetails.ApproverPosition = 3;
            var duration = "";
            if (TimeSheetList.Count > 0)
            {
                List<ProjectTimesheetDetailsFieldItem> TimesheetList = new List<ProjectTimesheetDetailsFieldItem>();

                foreach (var item in TimeSheetList)
                {
                    // Entries keep their list order and show 12-hour clock times; for example,
                    // 09:00 to 17:30 becomes "09:00 AM" and "05:30 PM".
                    TimesheetList.Add(new ProjectTimesheetDetailsFieldItem()
                    {
                        FromTime = item.FromDateTime.ToString("hh:mm tt"),
                        ToTime = item.ToDateTime.ToString("hh:mm tt"),
                        ProjectName = item.ProjectName,
                        Remarks = item.Remarks,
                    });
                }
                ApprovalDetails.TimesheetList = TimesheetList;
            }

            // Uses the Hours and Minutes components of the base Duration, and omits minutes when
            // they are zero. For example, 7h30m gives "7 hour(s) 30 minute(s)" and 8h0m gives "8
            // hour(s)".
            duration = Duration.Hours + " hour(s)";
            if (Duration.Minutes > 0)
            {
                duration += " " + Duration.Minutes + " minute(s)";
            }

            // Both "Date" and "Requested On" come from CreateDate, shown with and without the
            // time.
            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_5.png", Field = "Date", Value = string.Format("{0:MMM d, yyyy}", CreateDate) });
            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_time_2.png", Field = "Working Hours", Value = duration });
            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_5.png", Field = "Requested On", Value = string.Format("{0:MMM d, yyyy hh:mm tt}", CreateDate) });

            // The calendar view skips both approver chains entirely, so null lists are only
            // replaced with empty ones on the non-calendar path.
            if (!IsViewFromCalendar)
            {
                if (ApprovalStatusList == null)
                {
                    ApprovalStatusList = new List<AttendanceApprovalStatusModel>();
                }
                if (CancellationStatusList == null)
                {
                    CancellationStatusList = new List<AttendanceApprovalStatusModel>();
                }
                foreach (var item in ApprovalStatusList)
                {
                    ApprovalDetails.Approvers.Add(new ApproverDetailsItem() { Status = LeaveHelper.ParseLeaveStatus(item.Status), Level = item.CurrStep.ToString() ?? "", Name = item.IsVerifier ? item.VerifierGroupName + Environment.NewLine + item.VerifierDisplayName : item.EmployeeDetails.Name });
                }
                foreach (var item in CancellationStatusList)
                {
                    // Unlike approval rows, cancellation rows have no verifier branch and always
                    // use the employee's name.
                    ApprovalDetails.CancelApprovers.Add(new ApproverDetailsItem() { Status = LeaveHelper.ParseLeaveStatus(item.Status), Level = item.CurrStep.ToString() ?? "", Name = item.EmployeeDetails.Name });

                }
            }


            // Approval and calendar views return without the superior comments drawn from the base
            // GetRemarks.
            if (isForApproval || IsViewFromCalendar)
            {
                return ApprovalDetails;
            }

            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_comment_2.png", Field = "Superior Comment(s)", Value = GetRemarks() });
            return ApprovalDetails;
        }
    }

    public class TimesheetItemModel : HasNotifyPropertyChanged
    {

        public string GuId { get; set; }
        public int ProjectTimesheetId { get; set; }

        private DateTime _fromDateTime;
        public DateTime FromDateTime
        {
            get
            {
                return _fromDateTime;
            }
            set
            {
                _fromDateTime = value;
                OnPropertyChanged("FromDateTime");
            }
        }

        private DateTime _toDateTime;
        public DateTime ToDateTime
        {
            get
            {
                return _toDateTime;
            }
            set
            {
                _toDateTime = value;
                OnPropertyChanged("ToDateTime");
            }
        }
        public int ProjectId { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// Recomputed on every read from the current timestamps, so it changes as soon as either
        /// endpoint is set.
        /// </summary>
        public TimeSpan WorkingHours { get { return ToDateTime.Subtract(FromDateTime); } }
        public double Duration
        {
            get
            {
                // Drops seconds and whole days. For example, 2h45m gives 2 + 45/60 = 2.75, and
                // 26h15m gives 2.25, because Hours is only the 0–23 component.
                var minutes = (Convert.ToDouble(WorkingHours.Minutes) / 60);
                return WorkingHours.Hours + minutes;
            }
        }
        public bool IsNextDay
        {
            get
            {
                // Compares calendar parts rather than elapsed time. For example, the 31st to the
                // 1st of the next month gives a day difference of -30 but a month difference of 1,
                // so the result is true.
                return ToDateTime.Day - FromDateTime.Day == 1 || ToDateTime.Month - FromDateTime.Month == 1;
            }
        }
        public string Remarks { get; set; }
        public string Location { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// Derives the overall start and end from ProjectItems on every read; TotalTime and IsDraft are
    /// the only stored values besides the item list.
    /// </summary>
    public class TimesheeteRequestDto : HasNotifyPropertyChanged
    {
        public DateTime FromDateTime
        {
            get
            {
                // Starts from a far-future sentinel, so the earliest item FromDateTime wins. An
                // empty list returns the current time instead.
                DateTime DateTimerD = new DateTime(9999, 12, 12);
                if (ProjectItems.Count > 0)
                {
                    foreach (var item in ProjectItems)
                    {
                        if (item.FromDateTime < DateTimerD)
                        {
                            DateTimerD = item.FromDateTime;
                        }
                    }
                    return DateTimerD;
                }
                return DateTime.Now;
            }
        }
        public DateTime ToDateTime
        {
            get
            {
                // Starts from DateTime's minimum year, so the latest item ToDateTime wins. With no
                // items it also falls back to the current time.
                DateTime DateTimerD = new DateTime(1, 1, 1);
                if (ProjectItems.Count > 0)
                {
                    foreach (var item in ProjectItems)
                    {
                        if (item.ToDateTime > DateTimerD)
                        {
                            DateTimerD = item.ToDateTime;
                        }
                    }
                    return DateTimerD;
                }
                return DateTime.Now;
            }
        }

        private List<TimesheetItemModel> _projectItems = new List<TimesheetItemModel>();
        public List<TimesheetItemModel> ProjectItems
        {
            get
            {
                return _projectItems;
            }
            set
            {
                _projectItems = value;
                OnPropertyChanged("ProjectItems");
            }
        }

        private bool _isDraft;
        public bool IsDraft
        {
            get
            {
                return _isDraft;
            }
            set
            {
                _isDraft = value;
                OnPropertyChanged("IsDraft");
            }
        }

        /// <summary>
        /// Returns the current time on each read rather than a stored value.
        /// </summary>
        public DateTime ApplicationDate
        {
            get
            {
                return DateTime.Now;
            }
        }


        private TimeSpan _totalTime;
        public TimeSpan TotalTime
        {
            get
            {
                return _totalTime;
            }
            set
            {
                _totalTime = value;
                OnPropertyChanged("TotalTime");
            }
        }


    }

    /// <summary>
    /// A project lookup entry; only Name raises a change notification, and its backing field's
    /// JsonIgnore leaves Name itself serialized.
    /// </summary>
    public class TimeSheetProjectTypeModel : HasNotifyPropertyChanged
    {
        public int Id { get; set; }
        public string Code { get; set; }

        [JsonIgnore]
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string ProjectManagerCode { get; set; }
        public string ProjectManager { get; set; }
        public int ClientId { get; set; }
        public string ClientName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double Budget { get; set; }
        public double ActualCost { get; set; }
        public string CostCenterCode { get; set; }
        public string Status { get; set; }
        public DateTime CreateDate { get; set; }
        public int CreateBy { get; set; }
        public DateTime UpdateDate { get; set; }
        public int UpdateBy { get; set; }
    }

}
