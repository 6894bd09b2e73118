/*
 * Wraps a batch of overtime request rows together with a draft flag. Both properties notify bound
 * views when they are assigned.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DaltaLio.Models.HR.Attendance
{
    public class OvertimeListRequestDto : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private List<OvertimeRequestModel> _overtimeDetails;

        [JsonIgnore]
        private bool _isDraft;

        /// <summary>
        /// An event is raised only when the list reference is replaced. Adding or removing rows in
        /// place does not notify, and the list starts null.
        /// </summary>
        public List<OvertimeRequestModel> OvertimeDetails
        {
            get
            {
                return _overtimeDetails;
            }
            set
            {
                _overtimeDetails = value;
                OnPropertyChanged("OvertimeDetails");
            }
        }
        public bool IsDraft
        {
            get
            {
                return _isDraft;
            }
            set
            {
                _isDraft = value;
                OnPropertyChanged("IsDraft");
            }
        }
    }
}
