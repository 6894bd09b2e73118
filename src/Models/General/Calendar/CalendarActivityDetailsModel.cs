/*
 * Holds one calendar activity's details and turns them into display values: a draft label and
 * color, a six-row approval card, and a newline-joined attendee list. It can be created empty for
 * deserialization, or seeded from a CalendarActivityModel summary. GetApprovalDetails calls
 * GetAttendees for its attendee row, so AttendeesDetails should be filled before the card is
 * built.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DaltaLio.Models.General.Calendar
{
	public class CalendarActivityDetailsModel
	{
        public string Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Held as a decimal here, while the request DTO sends it as a string.
        /// </summary>
        public decimal RemindBefore { get; set; }
        public string Attendees { get; set; }
        public bool IsSent { get; set; }
        public string Remarks { get; set; }
        public string Subject { get; set; }
        public decimal? Longitude { get; set; }
        public decimal? Latitude { get; set; }
        public string MeetingLocation { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public List<AttendeeDetails> AttendeesDetails { get; set; }
        public EmployeeDetailsModel EmployeeDetails { get; set; }
        public bool IsForEdit { get; set; }
        public bool IsDraft { get; set; }

        public CalendarActivityDetailsModel()
		{

		}

        /// <summary>
        /// Copies five values from the summary and leaves every other property at its default, so
        /// IsDraft stays false and AttendeesDetails stays null. A null argument throws on the first
        /// read.
        /// </summary>
        public CalendarActivityDetailsModel(CalendarActivityModel calendarActivityModel)
        {
            // The summary's ResourceId becomes this Id, and its DayDescription becomes the
            // Subject.
            Id = calendarActivityModel.ResourceId;
            Subject = calendarActivityModel.DayDescription;
            EmployeeDetails = calendarActivityModel.EmployeeDetails;
            StartDate = calendarActivityModel.FromDate;
            EndDate = calendarActivityModel.ToDate;
        }

        /// <summary>
        /// Non-drafts get an empty string rather than null, so a bound label shows nothing.
        /// </summary>
        public string CalendarStatus
        {
            get
            {
                if (IsDraft)
                {
                    return "Draft";
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Drafts get a different hex color from all other activities.
        /// </summary>
        public Xamarin.Forms.Color CalendarStatusColor
        {
            get
            {
                if (IsDraft)
                {
                    return Xamarin.Forms.Color.FromHex("999999");
                }
                else
                {
                    return Xamarin.Forms.Color.FromHex("fff");
                }
            }
        }

        /// <summary>
        /// Builds a new card on each call, with rows in a fixed order: From Date, To Date,
        /// Location, Attendees, Remarks, Created On. Dates show the abbreviated month, day and
        /// year, then the weekday in parentheses, then a 12-hour time with AM/PM. Created On leaves
        /// out the weekday. Location and Remarks pass through as stored and may be null.
        /// </summary>
        public ApprovalDetailsModel GetApprovalDetails()
        {
            var ApprovalDetails = new ApprovalDetailsModel() {
                ApproverPosition = 3,
                Fields = {
                    new ApprovalDetailsFieldItem() {
                        Image = "ic_calendar_5.png",
                        Field = "From Date",
                        Value = $"{StartDate:MMM d, yyyy} ({StartDate:dddd}) {StartDate:hh:mm tt}",
                    },
                    new ApprovalDetailsFieldItem() {
                        Image = "ic_calendar_5.png",
                        Field = "To Date",
                        Value = $"{EndDate:MMM d, yyyy} ({EndDate:dddd}) {EndDate:hh:mm tt}",
                    },
                    new ApprovalDetailsFieldItem() {
                        Image = "ic_location.png",
                        Field = "Location",
                        Value = MeetingLocation,
                    },
                    new ApprovalDetailsFieldItem() {
                        Image = "ic_user_2.png",
                        Field = $"Attendees",
                        Value = GetAttendees(),
                    },
                    new ApprovalDetailsFieldItem() {
                        Image = "ic_comment_2.png",
                        Field = "Remarks",
                        Value = Remarks,
                    },
                    new ApprovalDetailsFieldItem() {
                        Image = "ic_calendar_5.png",
                        Field = "Created On",
                        Value = $"{CreateDate:MMM d, yyyy hh:mm tt}",
                    },
                }
            };

            return ApprovalDetails;
        }

        /// <summary>
        /// Gives one line per attendee as name, dash, code. For example, attendees A/001 and B/002
        /// give "A - 001\nB - 002".
        /// </summary>
        public string GetAttendees()
        {
            // A null list and an empty list both give an empty string.
            if(AttendeesDetails == null || AttendeesDetails.Count == 0)
            {
                return "";
            }

            string remarks = "";
            AttendeesDetails.ForEach(x =>
            {
                // The newline goes only before the second and later entries, so the result never
                // ends with one.
                if (remarks != ""){
                    remarks += "\n";
                }

                remarks += x.EmployeeName + " - " + x.EmployeeCode;
            });

            return remarks;
        }
    }

    public class AttendeeDetails
    {
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
    }
}
