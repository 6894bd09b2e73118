/*
 * Describes one shift type with its timing data, a required hour count and a default flag, in an
 * object meant for binding. Each property except Id stores into a private field and then calls
 * OnPropertyChanged with its own name. Setters store every value as given, with no checks or
 * conversion.
 */
using System;
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Attendance
{
    public class AttendanceShiftTypeModel : HasNotifyPropertyChanged
    {
        /// <summary>
        /// The JsonIgnore marks keep the backing fields out of JSON. Values travel through the
        /// public properties instead.
        /// </summary>
        [JsonIgnore]
        private string _name;

        [JsonIgnore]
        private string _shiftId;

        [JsonIgnore]
        private DateTime _lateComerTime;

        [JsonIgnore]
        private string _dayType;

        [JsonIgnore]
        private DateTime _otTime;

        [JsonIgnore]
        private DateTime _startWorkTime;

        [JsonIgnore]
        private DateTime _endWorkTime;

        [JsonIgnore]
        private double _requiredInHour;

        [JsonIgnore]
        private bool _isDefault;

        /// <summary>
        /// Id is a plain auto-property, so assigning it calls no OnPropertyChanged.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// In JSON this property is read from and written to the key shiftName, not Name. The other
        /// properties use their default names.
        /// </summary>
        [JsonProperty("shiftName")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string ShiftId
        {
            get { return _shiftId; }
            set
            {
                _shiftId = value;
                OnPropertyChanged("ShiftId");
            }
        }

        public DateTime LateComerTime
        {
            get { return _lateComerTime; }
            set
            {
                _lateComerTime = value;
                OnPropertyChanged("LateComerTime");
            }
        }

        public string DayType
        {
            get { return _dayType; }
            set
            {
                _dayType = value;
                OnPropertyChanged("DayType");
            }
        }

        public DateTime OtTime
        {
            get { return _otTime; }
            set
            {
                _otTime = value;
                OnPropertyChanged("OtTime");
            }
        }

        public DateTime StartWorkTime
        {
            get { return _startWorkTime; }
            set
            {
                _startWorkTime = value;
                OnPropertyChanged("StartWorkTime");
            }
        }

        public DateTime EndWorkTime
        {
            get { return _endWorkTime; }
            set
            {
                _endWorkTime = value;
                OnPropertyChanged("EndWorkTime");
            }
        }


        public double RequiredInHour
        {
            get { return _requiredInHour; }
            set
            {
                _requiredInHour = value;
                OnPropertyChanged("RequiredInHour");
            }
        }

        /// <summary>
        /// Assigning the same value again still calls OnPropertyChanged, because no setter here
        /// compares the old and new values.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }
    }
}
