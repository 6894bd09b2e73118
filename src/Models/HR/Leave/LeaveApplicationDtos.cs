/*
 * Groups the request and response shapes for leave applications as nested classes of one
 * container. A normal leave request carries dates, half-day options, a duration, and attachments
 * both as a list and as a single byte array. A lieu request carries a working date and replacement
 * day, and the lieu details response extends it with the applicant name, application date and an
 * approval status held as raw bytes.
 */
using DaltaLio.Models.Common;
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.HR.Leave
{
    public class LeaveApplicationDtos
    {
        public class LeaveApplicationRequestDto
        {

            /// <summary>
            /// Starts as an empty list, so callers can add without a null check.
            /// </summary>
            public List<AttachmentDto> AttachmentList { get; set; } = new List<AttachmentDto>();
            public string LeaveType { get; set; }
            public DateTime? LeaveStartDate { get; set; }
            public DateTime? LeaveEndDate { get; set; }
            public string ReliefStaff { get; set; }
            public string AdditionalComment { get; set; }
            public string Reason { get; set; }
            public bool IsDraft { get; set; }
            public byte[] Attachment { get; set; }
            public bool SendAlert { get; set; }
            public string AlertMessage { get; set; }
            public string ClinicType { get; set; }
            public string Illness { get; set; }
            public bool HalfDay { get; set; }
            public int? HalfDayType { get; set; }
            public decimal Duration { get; set; }
        }

        public class LeaveLieuApplicationRequestDto
        {

            public DateTime WorkingDate { get; set; }
            public string ReplacementDay { get; set; }
            public string Reason { get; set; }
            public string AdditionalComment { get; set; }
            public byte[] Attachment { get; set; }
            public bool IsDraft { get; set; }
        }

        public class LeaveLieuDetailsResponseDto : LeaveLieuApplicationRequestDto
        {
            public string EmployeeName { get; set; }
            public DateTime ApplicationDate { get; set; }
            public byte[] ApprovalStatus { get; set; }
        }
    }
}
