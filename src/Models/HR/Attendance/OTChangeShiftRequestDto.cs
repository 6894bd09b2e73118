/*
 * Request payload that pairs a date range with timesheet items and a draft flag. Unlike the
 * notifying models, these properties raise no change events.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Attendance;
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.HR.Attendance
{
    public class OTChangeShiftRequestDto
    {
        /// <summary>
        /// Starts at 1 January of year 1, which equals DateTime.MinValue, so an unset date keeps
        /// that value.
        /// </summary>
        private DateTime _fromDate = new DateTime(1,1,1);
        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
            }
        }

        private DateTime _toDate = new DateTime(1,1,1);
        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
            }
        }

        /// <summary>
        /// Starts as an empty list, so callers can Add to it at once, but the setter also accepts
        /// null.
        /// </summary>
        private List<TimeSheetItemDto> _timesheet = new List<TimeSheetItemDto>();
        public List<TimeSheetItemDto> Timesheet
        {
            get { return _timesheet; }
            set
            {
                _timesheet = value;
            }
        }

        private bool _isDraft;
        public bool IsDraft
        {
            get { return _isDraft; }
            set { _isDraft = value; }
        }
        }
}
