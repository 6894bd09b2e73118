/*
 * Describes one overtime request row: the shift's identity and date, the reason, early-in and
 * late-out overtime times, and hour figures. The shift code, name, date, reason and description
 * notify on change, while the rest are plain auto-properties. GuId, ShiftDay and IsEdit carry
 * JsonIgnore and stay out of serialized output.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;
using System;

namespace DaltaLio.Models.HR.Attendance
{
    public class OvertimeRequestModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _shiftCode;

        [JsonIgnore]
        private string _reason;

        [JsonIgnore]
        private string _shiftName;

        [JsonIgnore]
        private DateTime _shiftDate;

        [JsonIgnore]
        private string _shiftDescription;

        /// <summary>
        /// Json.NET neither writes this property nor fills it when deserializing, so its value
        /// lives only on the in-memory instance.
        /// </summary>
        [JsonIgnore]
        public string GuId { get; set; }

        [JsonIgnore]
        public string ShiftDay { get; set; }

        [JsonIgnore]
        public bool IsEdit { get; set; }

        public string ShiftCode
        {
            get { return _shiftCode; }
            set
            {
                _shiftCode = value;
                OnPropertyChanged("ShiftCode");
            }
        }

        public string Reason
        {
            get { return _reason; }
            set
            {
                _reason = value;
                OnPropertyChanged("Reason");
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

        public DateTime ShiftDate
        {
            get { return _shiftDate; }
            set
            {
                _shiftDate = value;
                OnPropertyChanged("ShiftDate");
            }
        }

        public DateTime CreateDate { get; set; }

        public DateTime EarlyInOTTime { get; set; }

        public DateTime LateOutOTTime { get; set; }

        /// <summary>
        /// Duration, RequiredInHour and OtHour are stored exactly as given. Nothing here derives
        /// them from each other or from EarlyInOTTime and LateOutOTTime.
        /// </summary>
        public decimal Duration { get; set; }

        public decimal RequiredInHour { get; set; }

        public decimal OtHour { get; set; }

        public string ShiftSpecification { get; set; }

        public int PreApprovesOvertimeApplicationId { get; set; }

        public string ShiftDescription
        {
            get { return _shiftDescription; }
            set
            {
                _shiftDescription = value;
                OnPropertyChanged("ShiftDescription");
            }
        }

        public string Day { get; set; }
        public int CreatedBy { get; set; }
    }
}
