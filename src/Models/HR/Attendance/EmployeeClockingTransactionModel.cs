/*
 * Represents one clocking record in a history list; the same type also serves as group header and
 * footer rows, marked by IsHeader and IsFooter. Display helpers pick a color from the indicator's
 * name and an icon from its code. Header and footer icons take precedence over the indicator icon.
 */
using System;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Attendance
{
    public class EmployeeClockingTransactionModel
    {
        public int Id { get; set; }
        public string Company { get; set; }
        public string EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string BatchNumber { get; set; }
        public DateTime AttendanceDateTime { get; set; }
        public decimal Temperature { get; set; }
        public string Indicator { get; set; }
        public string IndicatorName { get; set; }
        public string ClockId { get; set; }
        public string ClockName { get; set; }
        public string Status { get; set; }
        public string Address { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime CreateDate { get; set; }
        public int CreatedBy { get; set; }
        public int ClockingTransactionUploadId { get; set; }
        public bool ShowUpperLine { get; set; }
        public bool ShowLowerLine { get; set; }

        /// <summary>
        /// These four properties are ignored by JSON in both directions. They stay at their
        /// defaults after deserialization and are set only in code.
        /// </summary>
        [JsonIgnore]
        public bool IsHeader { get; set; }
        [JsonIgnore]
        public bool IsFooter { get; set; }
        [JsonIgnore]
        public DateTime? HistoryDate { get; set; }
        [JsonIgnore]
        public decimal TotalHrs { get; set; }

        /// <summary>
        /// Returns true only when Address is neither null nor empty and both coordinates are
        /// present. An address made only of spaces still counts.
        /// </summary>
        public bool HasValidAddress()
        {
            return (this.Address != "" && this.Address != null && this.Latitude != null && this.Longitude != null);
        }

        public bool IsHeaderOrFooter
        {
            get
            {
                return this.IsFooter || this.IsHeader;
            }
        }

        /// <summary>
        /// Keyed on the display name, not the code. Any other name, including a null name, falls
        /// back to the same green as Clock In.
        /// </summary>
        public string IndicatorColor
        {
            get
            {
                switch (this.IndicatorName)
                {
                    case "Clock In":
                        return "#52c040";
                    case "Clock Out":
                        return "#ef2c6e";
                    case "Break Start":
                        return "#EBBF11";
                    default:
                        return "#52c040";
                }
            }
        }

        public string IndicatorImage
        {
            get
            {
                // Header and footer rows are checked before the indicator code, so a header row
                // gets the calendar icon whatever its Indicator holds. Unknown codes fall back to
                // the clock-in icon.
                if (this.IsHeader)
                {
                    return "ic_calendar_5.png";
                }

                if (this.IsFooter)
                {
                    return "ic_time_2.png";
                }

                switch (this.Indicator)
                {
                    case "CLOCKIN":
                        return "ic_checkin.png";
                    case "CLOCKOUT":
                        return "ic_checkout.png";
                    case "BREAKSTART":
                        return "ic_go_break.png";
                    case "BREAKEND":
                        return "ic_end_break.png";
                    default:
                        return "ic_checkin.png";
                }
            }
        }
    }
    
}
