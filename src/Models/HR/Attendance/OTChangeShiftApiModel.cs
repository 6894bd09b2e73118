/*
 * Models the payload for an overtime and change-shift application covering several employees.
 * OTChangeShiftApiModel holds the application header, the date range and a list of
 * TimeSheetItemDto entries. Each entry groups one employee's list of OTChangeShiftItemModel rows.
 * Item rows start with non-null strings, zero numbers and the construction time for dates, so a
 * fresh row can be bound before it is filled in.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers;

namespace DaltaLio.Models.HR.Attendance
{
    public class OTChangeShiftItemModel : HasNotifyPropertyChanged
    {
        private string _guid = string.Empty;
        /// <summary>
        /// Each DateTime field takes DateTime.Now when the object is created. A row created at one
        /// moment and filled later keeps that creation time until a value is assigned.
        /// </summary>
        private DateTime _shiftDate = DateTime.Now;
        private string _shiftName = string.Empty;
        private string _shiftCode = string.Empty;
        private string _reasons = string.Empty;
        private string _additComments = string.Empty;
        private double _preAppOtHours = 0;
        private DateTime _startWorkTime = DateTime.Now;
        private DateTime _endWorkTime = DateTime.Now;
        private string _dayType = string.Empty;
        private bool _hasChangeShiftApplication = false;
        private bool _hasOvertimeApplication = false;
        private bool _isDraft = false;
        private bool _shiftCycleEnd = false;
        private bool _shiftSpecification = false;
        private int _requiredInHour = 0;
        private int _otHour = 0;
        private string _changeShiftStatus = string.Empty;
        private string _overtimeStatus = string.Empty;
        private int _changeShiftApplicationId = 0;
        private int _overtimeApplicationId = 0;
        /// <summary>
        /// Properties from Guid down to IsDraft call OnPropertyChanged when set. Those from
        /// StartWorkTime onward have plain setters, so bound views are not notified of their
        /// changes.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set
            {
                _guid = value;
                OnPropertyChanged("Guid");
            }
        }

        public DateTime ShiftDate
        {
            get { return _shiftDate; }
            set
            {
                _shiftDate = value;
                OnPropertyChanged("ShiftDate");
            }
        }

        public string ShiftName
        {
            get { return _shiftName; }
            set
            {
                _shiftName = value;
                OnPropertyChanged("ShiftName");
            }
        }

        public string ShiftCode
        {
            get { return _shiftCode; }
            set
            {
                _shiftCode = value;
                OnPropertyChanged("ShiftCode");
            }
        }

        /// <summary>
        /// Backed by _preAppOtHours, a double, so fractional hours are kept here. OtHour and
        /// RequiredInHour below are whole numbers.
        /// </summary>
        public double PreApproveOTHours
        {
            get { return _preAppOtHours; }
            set
            {
                _preAppOtHours = value;
                OnPropertyChanged("PreApproveOTHours");
            }
        }

        public string Reason
        {
            get { return _reasons; }
            set
            {
                _reasons = value;
                OnPropertyChanged("Reason");
            }
        }

        public string AdditionalComment
        {
            get { return _additComments; }
            set
            {
                _additComments = value;
                OnPropertyChanged("AdditionalComment");
            }
        }

        public bool HasChangeShiftApplication
        {
            get { return _hasChangeShiftApplication; }
            set
            {
                _hasChangeShiftApplication = value;
                OnPropertyChanged("HasChangeShiftApplication");
            }
        }

        public bool HasOvertimeApplication
        {
            get { return _hasOvertimeApplication; }
            set
            {
                _hasOvertimeApplication = value;
                OnPropertyChanged("HasOvertimeApplication");
            }
        }

        public bool IsDraft
        {
            get { return _isDraft; }
            set
            {
                _isDraft = value;
                OnPropertyChanged("IsDraft");
            }
        }

        public DateTime StartWorkTime
        {
            get { return _startWorkTime;}
            set { _startWorkTime = value; }
        }

        public DateTime EndWorkTime
        {
            get { return _endWorkTime; }
            set { _endWorkTime = value; }
        }

        public string DayType
        {
            get { return _dayType; }
            set { _dayType = value; } 
        }

        public bool ShiftCycleEnd
        {
            get { return _shiftCycleEnd; }
            set { _shiftCycleEnd = value; }
        }

        /// <summary>
        /// Here ShiftSpecification is a flag, unlike the string of the same name on
        /// AttendanceShiftModel, so values cannot be copied across directly.
        /// </summary>
        public bool ShiftSpecification
        {
            get { return _shiftSpecification; }
            set { _shiftSpecification = value; }
        }

        public int RequiredInHour
        {
            get { return _requiredInHour; }
            set { _requiredInHour = value; }
        }

        public int OtHour
        {
            get { return _otHour; }
            set { _otHour = value; }
        }

        public int ChangeShiftApplicationId
        {
            get { return _changeShiftApplicationId; }
            set { _changeShiftApplicationId = value; }
        }
        
        public int OvertimeApplicationId
        {
            get { return _overtimeApplicationId; }
            set { _overtimeApplicationId = value; }
        }
        
        public string ChangeShiftStatus
        {
            get { return _changeShiftStatus; }
            set { _changeShiftStatus = value; }
        }
        
        public string OvertimeStatus
        {
            get { return _overtimeStatus; }
            set { _overtimeStatus = value; }
        }
    }

    /// <summary>
    /// Groups one employee's rows. The list starts empty rather than null, though the setter
    /// accepts null.
    /// </summary>
    public class TimeSheetItemDto
    {

        private string _employeeId = string.Empty;
        private List<OTChangeShiftItemModel> _timesheet = new List<OTChangeShiftItemModel>();

        public string EmployeeId
        {
            get { return _employeeId; }
            set { _employeeId = value; }
        }

        public List<OTChangeShiftItemModel> Timesheet
        {
            get { return _timesheet; }
            set { _timesheet = value; }
        }
    }

    /// <summary>
    /// Employees and Timesheet have no initializer, so both are null until assigned. A caller must
    /// create them before adding entries.
    /// </summary>
    public class OTChangeShiftApiModel
    {
        public int Id { get; set; }
        public DateTime ApplicationDate { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Employees holds plain strings, while each Timesheet entry carries its own EmployeeId.
        /// The two lists are kept separately, and nothing in this class links them.
        /// </summary>
        public List<string> Employees { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public string Remarks { get; set; }
        /// <summary>
        /// IsDraft and Status are both stored, and no code here derives one from the other.
        /// </summary>
        public bool IsDraft { get; set; }

        public string Status { get; set; }

        public List<TimeSheetItemDto> Timesheet { get; set; }
    }
}
