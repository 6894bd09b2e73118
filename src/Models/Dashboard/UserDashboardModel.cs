/*
 * Carries the per-user counters shown on a dashboard: remaining leave balances, pending request
 * counts and unread counts. Each getter reports a negative stored value as zero while the backing
 * field keeps the raw number, and each setter raises PropertyChanged with the property's name. A
 * copy constructor takes a snapshot of another instance's counters through those same getters and
 * setters.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DaltaLio.Models.Dashboard
{
    public class UserDashboardModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private int _remainingAnnualLeave;

        [JsonIgnore]
        private int _remainingSickLeave;

        [JsonIgnore]
        private int _claimRequestCount;

        [JsonIgnore]
        private int _leaveRequestCount;

        [JsonIgnore]
        private int _overtimeRequestCount;

        [JsonIgnore]
        private int _changeShiftRequestcount;

        [JsonIgnore]
        private int _companyNewsUnreadCount;

        [JsonIgnore]
        private int _messagesUnreadCount;

        [JsonIgnore]
        private int _eventsUnreadCount;

        [JsonIgnore]
        private int? _eventReadInformation;

        /// <summary>
        /// This constructor leaves every counter at zero and EventReadInformation null. Json.NET
        /// can use it to create an instance before filling the public setters.
        /// </summary>
        public UserDashboardModel()
        {

        }

        /// <summary>
        /// Copies nine counters through the public setters, so each copy raises PropertyChanged.
        /// Because the source values are read through its getters, a negative source value arrives
        /// as 0. EventReadInformation is not copied, so the copy reports 0 for it. A null argument
        /// throws NullReferenceException on the first line.
        /// </summary>
        public UserDashboardModel(UserDashboardModel userDashboardModel)
        {
            ChangeShiftRequestcount = userDashboardModel.ChangeShiftRequestcount;
            ClaimRequestCount = userDashboardModel.ClaimRequestCount;
            CompanyNewsUnreadCount = userDashboardModel.CompanyNewsUnreadCount;
            EventsUnreadCount = userDashboardModel.EventsUnreadCount;
            LeaveRequestCount = userDashboardModel.LeaveRequestCount;
            MessagesUnreadCount = userDashboardModel.MessagesUnreadCount;
            OvertimeRequestCount = userDashboardModel.OvertimeRequestCount;
            RemainingAnnualLeave = userDashboardModel.RemainingAnnualLeave;
            RemainingSickLeave = userDashboardModel.RemainingSickLeave;
        }

        public int RemainingAnnualLeave
        {
            // The clamp applies on read only: a stored -3 is returned as 0, while the field keeps
            // -3 until a later set replaces it. The setter accepts any int.
            get { return _remainingAnnualLeave >= 0 ? _remainingAnnualLeave : 0; }
            set
            {
                _remainingAnnualLeave = value;
                OnPropertyChanged("RemainingAnnualLeave");
            }
        }
        public int RemainingSickLeave
        {
            get { return _remainingSickLeave >= 0 ? _remainingSickLeave : 0; }
            set
            {
                _remainingSickLeave = value;
                OnPropertyChanged("RemainingSickLeave");
            }
        }
        public int ClaimRequestCount
        {
            get { return _claimRequestCount >= 0 ? _claimRequestCount : 0; }
            set
            {
                _claimRequestCount = value;
                OnPropertyChanged("ClaimRequestCount");
            }
        }

        public int LeaveRequestCount
        {
            get { return _leaveRequestCount >= 0 ? _leaveRequestCount : 0; }
            set
            {
                _leaveRequestCount = value;
                OnPropertyChanged("LeaveRequestCount");
            }
        }

        public int OvertimeRequestCount
        {
            get { return _overtimeRequestCount >= 0 ? _overtimeRequestCount : 0; }
            set
            {
                _overtimeRequestCount = value;
                OnPropertyChanged("OvertimeRequestCount");
            }
        }

        public int ChangeShiftRequestcount
        {
            get { return _changeShiftRequestcount >= 0 ? _changeShiftRequestcount : 0; }
            set
            {
                _changeShiftRequestcount = value;
                OnPropertyChanged("ChangeShiftRequestcount");
            }
        }

        public int CompanyNewsUnreadCount
        {
            get { return _companyNewsUnreadCount >= 0 ? _companyNewsUnreadCount : 0; }
            set
            {
                _companyNewsUnreadCount = value;
                OnPropertyChanged("CompanyNewsUnreadCount");
            }
        }

        public int MessagesUnreadCount
        {
            get { return _messagesUnreadCount >= 0 ? _messagesUnreadCount : 0; }
            set
            {
                _messagesUnreadCount = value;
                OnPropertyChanged("MessagesUnreadCount");
            }
        }

        public int EventsUnreadCount
        {
            get { return _eventsUnreadCount >= 0 ? _eventsUnreadCount : 0; }
            set
            {
                _eventsUnreadCount = value;
                OnPropertyChanged("EventsUnreadCount");
            }
        }

        /// <summary>
        /// Wraps a nullable field, so both null and negative values read as 0. For example, a
        /// stored -1 returns 0 and a stored 4 returns 4. Because the setter takes a plain int, the
        /// field stays null only until its first assignment.
        /// </summary>
        public int EventReadInformation
        {
            get { return _eventReadInformation != null && _eventReadInformation >= 0 ? _eventReadInformation.GetValueOrDefault() : 0; }
            set
            {
                _eventReadInformation = value;
                OnPropertyChanged("EventReadInformation");
            }
        }
    }
}
