/*
 * Extends an attendance record with project timesheet data and turns it into an
 * ApprovalDetailsModel for a details view. GetProjectTimesheetApprovalDetails first maps each item
 * to its project name and time range. It then calls CalculateDurationTimeSpan to turn the
 * decimal-hour TotalDuration into the inherited Duration and builds date, hours and request fields
 * from it. Approver lists and the comments field are added depending on the two view flags.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaltaLio.Models.HR.Attendance
{
    public class ProjectTimeSheetModel : AttendanceModel
    {
        public string EmployeeCode { get; set; }

        public string ApprovalStatus { get; set; }

        public DateTime FromDateTime { get; set; }

        public DateTime ToDateTime { get; set; }

        public double TotalDuration { get; set; }

        public decimal hourDuration { get; set; }

        public decimal minuteDuration { get; set; }

        public DateTime CreateDate { get; set; }

        public int CreateBy { get; set; }

        public DateTime UpdateDate { get; set; }

        public int UpdateBy { get; set; }

        public bool IsViewFromCalendar { get; set; }

        public List<TimesheetItemModel> Items { get; set; }

        public ApprovalDetailsModel GetProjectTimesheetApprovalDetails(bool isForApproval, 
            List<TimeSheetProjectTypeModel> projectlist)
        {
            var details = new ApprovalDetailsModel();

            details.ApproverPosition = 3;

            // A null Items or projectlist throws NullReferenceException. If either list is empty,
            // TimesheetList keeps whatever default ApprovalDetailsModel gives it.
            if (Items.Count > 0 && projectlist.Count > 0)
            {
                var timesheetItems = new List<ProjectTimesheetDetailsFieldItem>();

                foreach (var item in Items)
                {
                    // An item whose ProjectId matches no project still appears, with "-" as its
                    // project name.
                    var project = projectlist.FirstOrDefault(x => x.Id.Equals(item.ProjectId));

                    timesheetItems.Add(new ProjectTimesheetDetailsFieldItem()
                    {
                        FromTime = item.FromDateTime.ToString("hh:mm tt"),
                        ToTime = item.ToDateTime.ToString("hh:mm tt"),
                        ProjectName = project == null ? "-" : project.Name,
                        Remarks = item.Remarks
                    });
                }

                details.TimesheetList = timesheetItems;
            }

            // This call must come before Duration is read, because it overwrites Duration from
            // TotalDuration.
            CalculateDurationTimeSpan();

            var duration = string.Empty;

            // Hours are always shown, and minutes only when they are nonzero. For example, 7h30m
            // gives "7 hour(s) 30 minute(s)", while 8h gives "8 hour(s)".
            duration = Duration.Hours + " hour(s)";

            if (Duration.Minutes > 0)
            {
                duration = duration + " " + Duration.Minutes + " minute(s)";
            }

            details.Fields.Add(new ApprovalDetailsFieldItem { Image = "ic_calendar_5.png", Field = "Date", Value = $"{CreateDate:MMM d, yyyy}" });
            details.Fields.Add(new ApprovalDetailsFieldItem { Image = "ic_time_2.png", Field = "Working Hours", Value = duration });
            details.Fields.Add(new ApprovalDetailsFieldItem { Image = "ic_calendar_5.png", Field = "Requested On", Value = $"{CreateDate:MMM d, yyyy hh:mm tt}"});

            // Null approval lists are replaced with empty ones, so the loops below run zero times
            // instead of throwing. The empty lists are also written back onto the model.
            if (!IsViewFromCalendar)
            {
                if (ApprovalStatusList == null)
                { ApprovalStatusList = new List<AttendanceApprovalStatusModel>(); }

                if (CancellationStatusList == null)
                { CancellationStatusList = new List<AttendanceApprovalStatusModel>(); }

                foreach (var item in ApprovalStatusList)
                {
                    details.Approvers.Add(new ApproverDetailsItem { Status = LeaveHelper.ParseLeaveStatus(item.Status), Level = item.CurrStep + "" ?? "", Name = item.ApproverName });
                }

                foreach (var item in CancellationStatusList)
                {
                    details.CancelApprovers.Add(new ApproverDetailsItem { Status = LeaveHelper.ParseLeaveStatus(item.Status), Level = item.CurrStep + "" ?? "", Name = item.ApproverName });
                }
            }
            

            // The comments field is added last, and only when neither isForApproval nor
            // IsViewFromCalendar is set.
            if (!isForApproval && !IsViewFromCalendar)
            {
                details.Fields.Add(new ApprovalDetailsFieldItem { Image = "ic_comment_2.png", Field = "Superior Comment(s)", Value = GetRemarks() });
            }

            return details;
        }

        /// <summary>
        /// Converts decimal hours to a TimeSpan: the fractional part times 60, rounded to two
        /// places, gives the minutes, which the int cast then truncates. For example, 7.5 gives 30
        /// minutes, so 7h30m. An input of 1.999 gives 59.94, cast to 59, so 1h59m. A whole number
        /// takes the hours-only branch.
        /// </summary>
        public void CalculateDurationTimeSpan()
        {
            var totalMinute = Math.Round((TotalDuration - Math.Truncate(TotalDuration)) * 60, 2);

            if (totalMinute > 0)
            {
                Duration = new TimeSpan((int)TotalDuration, (int)totalMinute, 0);
                return;
            }

            Duration = new TimeSpan((int)TotalDuration, 0, 0);
        }
    }
}
