/*
 * Holds one shift-change request: the shift name and date, reason, an extra comment, a day label
 * and a draft flag. Each property stores its value and raises PropertyChanged with its own name,
 * so form fields bound to it stay current. The JsonIgnore marks sit on the private backing fields,
 * so serialization uses the public properties.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace DaltaLio.Models.HR.Attendance
{
    public class ShiftRequestDto : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _shiftName;

        [JsonIgnore]
        private DateTime _shiftDate;

        [JsonIgnore]
        private string _reason;

        [JsonIgnore]
        private string _additionalComment;

        [JsonIgnore]
        private string _day;

        [JsonIgnore]
        private bool _isDraft;

        public string ShiftName
        {
            get { return _shiftName; }
            set
            {
                _shiftName = value;
                OnPropertyChanged("ShiftName");
            }
        }

        /// <summary>
        /// ShiftDate is DateTime.MinValue until it is set. The setter does not check it against
        /// Day, so the two can disagree unless the caller sets both.
        /// </summary>
        public DateTime ShiftDate
        {
            get { return _shiftDate; }
            set
            {
                _shiftDate = value;
                OnPropertyChanged("ShiftDate");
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

        public string AdditionalComment
        {
            get { return _additionalComment; }
            set
            {
                _additionalComment = value;
                OnPropertyChanged("AdditionalComment");
            }
        }

        public string Day
        {
            get { return _day; }
            set
            {
                _day = value;
                OnPropertyChanged("Day");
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
    }
}
