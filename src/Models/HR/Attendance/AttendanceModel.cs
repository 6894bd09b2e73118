/*
 * Holds one attendance application for display and approval handling: the employee, shift date,
 * duration and status text, plus two lists of approver entries, one for the application and one
 * for its cancellation. Status and IsPendingCancellation raise change notifications, and most
 * other members are computed from them. Those computed members decide whether the entry can be
 * cancelled, whether the current user still has a pending approval, and which icon to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using Newtonsoft.Json;

using ApprovalStatusEnum = DaltaLio.Helpers.Enums.StatusEnum.ApprovalStatusEnum;

namespace DaltaLio.Models.HR.Attendance
{
    public class AttendanceModel : Helpers.HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _status;
        [JsonIgnore]
        private bool _isPendingCancellation;
        public string Id { get; set; }
        public string AttendanceName { get; set; }
        public DateTime ApplicationDate { get; set; }
        public DateTime ShiftDate { get; set; }
        public string EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public byte[] ProfilePhoto { get; set; }
        public string Position { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// True for any non-zero Duration, negative ones included.
        /// </summary>
        public bool HasTotalTime => Duration != new TimeSpan(0,0,0);

        /// <summary>
        /// Looks only at the minutes component: 1h30m gives true, 2h00m gives false, and a negative
        /// duration gives false.
        /// </summary>
        public bool HasMinutes => Duration.Minutes > 0;
        public TimeSpan Duration { get; set; }
        /// <summary>
        /// Setting either this or IsPendingCancellation notifies listeners with that property's own
        /// name only.
        /// </summary>
        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
        public bool IsPendingCancellation
        {
            get => _isPendingCancellation;
            set
            {
                _isPendingCancellation = value;
                OnPropertyChanged(nameof(IsPendingCancellation));
            }
        }

        /// <summary>
        /// Parses the Status text into the enum on every read; StatusCode below computes the same
        /// value.
        /// </summary>
        public ApprovalStatusEnum AttendanceStatusEnum => StatusEnum.GetApprovalFromEnum(Status);

        /// <summary>
        /// True only for an approved application that also has a cancellation request open.
        /// </summary>
        public bool IsForCancelApplication => AttendanceStatusEnum == ApprovalStatusEnum.APPROVED && IsPendingCancellation;
       
        /// <summary>
        /// Cancellation is offered only when no cancellation is already pending and the status is
        /// not CANCELLED, REJECTED or DRAFT; any other status, such as PENDING or APPROVED, allows
        /// it.
        /// </summary>
        public bool IsCancellable
        {
            get
            {
                if (IsPendingCancellation)
                {
                    return false;
                }
                if (AttendanceStatusEnum == ApprovalStatusEnum.CANCELLED)
                {
                    return false;
                }
                if (AttendanceStatusEnum == ApprovalStatusEnum.REJECTED)
                {
                    return false;
                }
                if (AttendanceStatusEnum == ApprovalStatusEnum.DRAFT)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// These are public fields, not properties, and Newtonsoft.Json still reads and writes
        /// them. CheckStatusIfForApproval and GetRemarks both work from these lists.
        /// </summary>
        public List<AttendanceApprovalStatusModel> ApprovalStatusList;
        public List<AttendanceApprovalStatusModel> CancellationStatusList;

        
        /// <summary>
        /// Checks the cancellation approvers while a cancellation is pending, and the application
        /// approvers otherwise. Returns true only if the given PersonalId has at least one entry
        /// whose Status equals the PENDING code; an empty list or no entry for the user gives
        /// false.
        /// </summary>
        public bool CheckStatusIfForApproval(string currentLoggedInPersonalId)
        {
            var sourceList = IsPendingCancellation ? CancellationStatusList : ApprovalStatusList;

            if (sourceList.Count == 0)
            {
                return false;
            }

            var userOwnApproval = sourceList.Where(x => x.EmployeeDetails.PersonalId == currentLoggedInPersonalId).ToList();

            if (userOwnApproval.Count == 0)
            {
                return false;
            }

            return userOwnApproval.Any(x => x.Status == StatusEnum.GetApprovalStatusCode(ApprovalStatusEnum.PENDING));

        }

        /// <summary>
        /// Approval remarks come first, and a newline separator is added only when the cancellation
        /// remarks are non-empty. For example, "OK" with "" gives "OK", and "OK" with "Withdrawn"
        /// gives "OK\nWithdrawn".
        /// </summary>
        public string GetRemarks()
        {
            var cancellationRemarks = GetRemarks(CancellationStatusList);
            return GetRemarks(ApprovalStatusList) + ((cancellationRemarks != "" ? "\n" : "") + cancellationRemarks);
        }
        /// <summary>
        /// A null or empty list gives an empty string. Once some text exists, each later entry adds
        /// a newline even if its remark is blank, so "A", "", "B" yields "A\n\nB", while blank
        /// leading entries add nothing.
        /// </summary>
        public string GetRemarks(List<AttendanceApprovalStatusModel> source)
        {
            if (source == null)
            {
                return "";
            }
            if (source.Count == 0)
            {
                return "";
            }
            string remarks = "";
            source.ForEach(x =>
            {
                if (remarks != "")
                {
                    remarks += "\n";
                }
                if (x.Remarks != "" && x.Remarks != null)
                {
                    remarks += x.Remarks;
                }

            });
            return remarks;
        }

        /// <summary>
        /// Case-insensitive substring test; a null name counts as a shift change.
        /// </summary>
        public bool IsChangeShiftType => AttendanceName == null ? true : AttendanceName.ToLower().Contains("shift");

        /// <summary>
        /// The timesheet test is checked first, so a null name picks the timesheet icon. "Change
        /// Shift" picks ic_change_shift.png, and a name containing neither word picks
        /// ic_time_2.png.
        /// </summary>
        public string ShiftTypeImage => IsProjectTimesheetType ? "ic_emp_timesheet.png" : !IsChangeShiftType  ? "ic_time_2.png" : "ic_change_shift.png";
        public bool IsProjectTimesheetType => AttendanceName == null ? true : AttendanceName.ToLower().Contains("sheet");

        public ApprovalStatusEnum StatusCode => StatusEnum.GetApprovalFromEnum(Status);

        /// <summary>
        /// GetUpperBound(0) is Length - 1, so a photo needs at least three bytes to count.
        /// </summary>
        public bool HasProfilePhoto => ProfilePhoto != null && ProfilePhoto.Length > 0 && ProfilePhoto.GetUpperBound(0) > 1;

    }
}
