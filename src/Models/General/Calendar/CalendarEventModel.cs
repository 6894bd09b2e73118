/*
 * Groups one day's activities, with public fields flagging whether it has any and whether it lies
 * in the shown month.
 */
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.General.Calendar
{
	public class CalendarEventModel
	{
		public DateTime ApplicationDate;
		public bool HasActivities;
		public List<CalendarActivityModel> Activities;
		public bool IsCurrentMonth;
	}
}
