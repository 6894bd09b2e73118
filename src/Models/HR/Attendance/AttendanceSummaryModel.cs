/*
 * Holds one day's attendance summary, mixing raw nullable times with preformatted strings, and
 * formats the in and out times for display.
 */
using System;

namespace DaltaLio.Models.HR.Attendance
{
    public class AttendanceSummaryModel
    {
        public DateTime? ShiftDate { get; set; }
        public DateTime? InDateTime { get; set; }
        public decimal OtHours { get; set; }
        public decimal InHours { get; set; }
        public DateTime? OutDatetime { get; set; }
        public string TimesheetDate { get; set; }
        public string TimesheetDay { get; set; }
        public bool IsOvertime { get; set; }
        public bool IsLate { get; set; }
        public string TimeIn { get; set; }
        public string TimeInStatus { get; set; }
        public string TimeOut { get; set; }

        public string TimeOutStatus { get; set; }

        public string Hours { get; set; }
        /// <summary>
        /// A null time shows as two dashes. Otherwise hh:mm tt gives a 12-hour time with AM or PM,
        /// keeping the leading zero.
        /// </summary>
        public string FormattedInTime { get { return InDateTime != null ? string.Format("{0:hh:mm tt}", InDateTime) : "--"; } }
        public string FormattedOutTime { get { return OutDatetime != null ? string.Format("{0:hh:mm tt}", OutDatetime) : "--"; } }
    }
}
