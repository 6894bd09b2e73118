/*
 * Defines the payload shape for saving a calendar activity, nested inside an otherwise empty
 * container class.
 */
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.General.Calendar
{
	public class CalendarActivityDtos
	{
		public CalendarActivityDtos()
		{
		}

        public class CalendarActivityRequestDto
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            /// <summary>
            /// Sent as text, though the details model holds it as a decimal.
            /// </summary>
            public string RemindBefore { get; set; }
            /// <summary>
            /// Takes a list of attendee strings, unlike the single string in the details model.
            /// </summary>
            public List<string> Attendees { get; set; }
            public bool IsSent { get; set; }
            public bool IsDraft { get; set; }
            public string Remarks { get; set; }
            public string Subject { get; set; }
            /// <summary>
            /// Not nullable here, so an unset value goes out as zero.
            /// </summary>
            public decimal Longitude { get; set; }
            public decimal Latitude { get; set; }
            public string MeetingLocation { get; set; }
        }
    }
}
