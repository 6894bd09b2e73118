/*
 * Supplies the fixed list of shift day types as code and display-name pairs. The objects that hold
 * them have setters that store the value and then call OnPropertyChanged with the property's name,
 * so views bound to them can refresh.
 */
using System.Collections.ObjectModel;
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Attendance
{
    public class AttendanceShiftDayTypeModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _code;

        [JsonIgnore]
        private string _name;

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                OnPropertyChanged("Code");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }


        /// <summary>
        /// Builds a new collection on every call, so a caller can add to or edit its copy without
        /// changing what other callers get. The four entries always come in the order OD, PH, RD,
        /// WH.
        /// </summary>
        public static ObservableCollection<AttendanceShiftDayTypeModel> GetShiftTypes()
        {
            ObservableCollection<AttendanceShiftDayTypeModel> model = new ObservableCollection<AttendanceShiftDayTypeModel>()
            {
                new AttendanceShiftDayTypeModel()
                {
                    Code = "OD",
                    Name = "Off Day"
                },
                new AttendanceShiftDayTypeModel()
                {
                    Code = "PH",
                    Name = "Public Holiday"
                },
                new AttendanceShiftDayTypeModel()
                {
                    Code = "RD",
                    Name = "Rest Day"
                },
                new AttendanceShiftDayTypeModel()
                {
                    Code = "WH",
                    Name = "Working Day"
                }
            };
            return model;
        }
    }
}
