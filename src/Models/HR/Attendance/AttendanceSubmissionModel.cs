/*
 * Represents one submitted attendance application in a list and derives display values from two
 * stored strings. AttendanceName decides the icon and the type flags. Status is translated through
 * StatusEnum into a description, a color and a draft check.
 */
using System.Linq;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DaltaLio.Models.HR.Attendance
{
    public class AttendanceSubmissionModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _attendanceName;

        [JsonIgnore]
        private string _dayName;

        [JsonIgnore]
        private System.DateTime _applicationDate;

        [JsonIgnore]
        private System.DateTime _createDate;
        
        [JsonIgnore]
        private string _status;

        public string Id { get; set; }

        public string AttendanceName
        {
            get { return _attendanceName; }
            set
            {
                _attendanceName = value;
                OnPropertyChanged("AttendanceName");
            }
        }

        public string DayName
        {
            get { return _dayName; }
            set
            {
                _dayName = value;
                OnPropertyChanged("DayName");
            }
        }

        public System.DateTime ApplicationDate
        {
            get { return _applicationDate; }
            set
            {
                _applicationDate = value;
                OnPropertyChanged("ApplicationDate");
            }
        }

        public System.DateTime CreateDate
        {
            get { return _createDate; }
            set
            {
                _createDate = value;
                OnPropertyChanged("CreateDate");
            }
        }

        /// <summary>
        /// Setting Status notifies only for Status. ShiftStatus, ShiftStatusColor and
        /// IsDraftApplication are recomputed on each read but raise no notification of their own.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }


        /// <summary>
        /// Matches the text shift anywhere in AttendanceName, ignoring case. For example,
        /// ChangeShiftApplication gives ic_change_shift.png, and any name without shift gives
        /// ic_time_2.png. AttendanceName must be non-null, since ToLower is called on it.
        /// </summary>
        public string ShiftTypeImage
        {
            get
            {
                if (!AttendanceName.ToLower().Contains("shift"))
                    return "ic_time_2.png";
                return "ic_change_shift.png";
            }
        }

        public string ShiftStatus
        {
            get
            {
                return StatusEnum.GetApprovalStatusDescription(Status);
            }
        }

        public Color ShiftStatusColor
        {
            get
            {
                return StatusEnum.GetStatusColor(Status);
            }
        }

        /// <summary>
        /// Uses the same test as ShiftTypeImage, so the change-shift icon and this flag always
        /// agree.
        /// </summary>
        public bool IsChangeShiftType
        {
            get { return AttendanceName.ToLower().Contains("shift"); }
        }

        /// <summary>
        /// Unlike the shift test, this is an exact, case-sensitive match on the whole name.
        /// </summary>
        public bool IsProjectTimesheetType
        {
            get { return AttendanceName.Equals("ProjectTimesheetApplication"); }
        }

        public bool IsDraftApplication
        {
            get { 
                return Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            }
        }
    }
}
