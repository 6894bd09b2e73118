/*
 * Summarizes one calendar entry for list display and derives icons, a date-range label and image
 * flags from it. DayTypeEnum picks the icons and decides whether a holiday picture or the
 * employee's profile photo applies. Every derived value is recomputed on each read.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using System;
using System.Runtime.CompilerServices;

namespace DaltaLio.Models.General.Calendar
{
	public class CalendarActivityModel
	{
		public DateTime ApplicationDate { get; set; }
		public string ActivityType { get; set; }
		public string Remarks { get; set; }

		public string Subject { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }

		public string DayTitle { get; set; }
		public string DayDescription { get; set; }
		public string DayType { get; set; }
		public CalendarEnum.CalendarResourceTypeEnum DayTypeEnum { get; set; }

		public int ResourceType { get; set; }
		public string ResourceId { get; set; }
		public EmployeeDetailsModel EmployeeDetails { get; set; }

		public string ImageSrc
		{
			get
			{
				// Birthdays get their own small icon, and every other type shares one.
				if (DayTypeEnum == CalendarEnum.CalendarResourceTypeEnum.BIRTHDAY)
				{
					return "ic_bday_1.png";
				}
				else
				{
					return "ic_calendar_7.png";
				}
			}
		}

		public string MainImageSrc
		{
			get
			{
				// Only holidays have a main image name; every other type gets an empty string.
				if (DayTypeEnum == CalendarEnum.CalendarResourceTypeEnum.HOLIDAY)
				{
					return "ic_holiday.png";
				}
				else {
					return "";
				}
			}
		}

		/// <summary>
		/// Null when no employee is attached; otherwise the employee's photo bytes.
		/// </summary>
		public byte[] MainImageSrcByte
		{
			get
			{
				if (EmployeeDetails == null)
				{
					return null;
				}
				else
				{
					return EmployeeDetails.ProfilePhoto;
				}
			}
		}

		public string FormattedDate
		{
			get
			{
				// The start drops its year when both ends share a year, so a range inside one year
				// reads "Jan 30 - Feb 2" followed by that year.
				var isSameYear = FromDate.Year == ToDate.Year;
				var sDateString = isSameYear ? $"{FromDate:MMM d}" : $"{FromDate:MMM d, yyyy}";
				var eDateString = $"{ToDate:MMM d, yyyy}";

				// Equal month and day select the single-date form, which shows ToDate with its
				// year.
				var isOneDay = FromDate.Month == ToDate.Month && FromDate.Day == ToDate.Day;

				var final = $"{sDateString} - {eDateString}";

				if (isOneDay)
				{
					return $"{ToDate:MMM d, yyyy}";
				}

				return final;
			}
		}

		public string Title
		{
			get
			{
				return DayTitle;
			}
		}

		public bool IsShowByteImage
		{
			get
			{
				// For holidays, && stops before EmployeeDetails is read. For any other type,
				// EmployeeDetails must be non-null here.
				return DayTypeEnum != CalendarEnum.CalendarResourceTypeEnum.HOLIDAY && EmployeeDetails.HasProfilePhoto;
			}
		}

		public bool EventHasImage
		{
			get
			{
				// Holidays return true without reading EmployeeDetails; any other type needs it to
				// be non-null.
				return DayTypeEnum == CalendarEnum.CalendarResourceTypeEnum.HOLIDAY || EmployeeDetails.HasProfilePhoto;
			}
		}
	}
}
