/*
 * Badge counts for approvals and submissions, each with a start date. When no start date is set,
 * the date getters fall back to the first day of the current month, so they never return null.
 */
using System;
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.Common
{
    public class MenuOptionBadgeCountModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private DateTime? _approvalStartDate;
        public DateTime? ApprovalStartDate
        {
            get
            {
                // The fallback is computed anew on each read, at midnight local time, so it moves
                // to the next month along with the clock. Assigning null brings the fallback back.
                if (_approvalStartDate != null)
                    return _approvalStartDate;
                else
                    return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1); ;
            }

            set
            {
                _approvalStartDate = value;
                OnPropertyChanged(nameof(ApprovalStartDate));
            }
        }

        [JsonIgnore]
        private int _approvalCount;
        public int ApprovalCount
        {
            get => _approvalCount;
            set
            {
                _approvalCount = value;
                OnPropertyChanged(nameof(ApprovalCount));
            }
        }

        [JsonIgnore]
        private DateTime? _submissionStartDate;
        public DateTime? SubmissionStartDate
        {
            get
            {
                if (_submissionStartDate != null)
                    return _submissionStartDate;
                else
                    return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            }

            set
            {
                _submissionStartDate = value;
                OnPropertyChanged(nameof(SubmissionStartDate));
            }
        }
        public int SubmissionCount { get; set; }
    }
}
