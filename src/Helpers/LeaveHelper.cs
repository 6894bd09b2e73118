/*
 * Maps leave type codes and approval status codes to display labels and hex colours.
 */
using System;

namespace DaltaLio.Helpers
{
    public static class LeaveHelper
    {
        public const string LeaveinLieuType = "LEAVE_IN_LIEU";
        public const string AnnualLeaveType = "AL";
        public const string SickLeaveType = "SL";
        public const string MaternityLeaveType = "ML";
        public const string CompensationLeaveType = "CL";
        public const string ExaminationLeaveType = "EXAMINATION";
        public const string HalfPayLeaveType = "HALF_PAY";
        public const string CompassionateLeaveType = "COMPASSIONATE";
        public const string HospitalizationLeaveType = "HOSPITALIZATION";


        /// <summary>
        /// The switch is an exact, case-sensitive match; an unknown code, including null, returns
        /// an empty string.
        /// </summary>
        public static string ParseLeaveType(string leaveType)
        {
            var typeString = "";
            switch (leaveType)
            {
                case AnnualLeaveType:
                    typeString = "Annual Leave";
                    break;
                case SickLeaveType:
                    typeString = "Sick Leave";
                    break;
                case MaternityLeaveType:
                    typeString = "Maternity Leave";
                    break;
                case CompensationLeaveType:
                    typeString = "Compensation Leave";
                    break;
                case LeaveinLieuType:
                    typeString = "Leave-in-Lieu";
                    break;
                case ExaminationLeaveType:
                    typeString = "Examination Leave";
                    break;
                case HalfPayLeaveType:
                    typeString = "Half Pay Leave";
                    break;
                case CompassionateLeaveType:
                    typeString = "Compassionate Leave";
                    break;
                case HospitalizationLeaveType:
                    typeString = "Hospitalization Leave";
                    break;
            }
            return typeString;
        }

        /// <summary>
        /// An unknown status code returns an empty string rather than a label.
        /// </summary>
        public static string ParseLeaveStatus(string approvalStatus)
        {
            var status = "";
            switch (approvalStatus)
            {
                case "A":
                    status = "APPROVED";
                    break;
                case "P":
                    status = "PENDING";
                    break;
                case "D":
                    status = "REJECTED";
                    break;
                case "C":
                    status = "CANCELLED";
                    break;
                case "X":
                    status = "DRAFT";
                    break;
                case "H":
                    status = "ON HOLD";
                    break;

            }
            return status;
        }

        /// <summary>
        /// Unknown codes, and "H", which has a status label but no colour case, fall back to
        /// "#FFF".
        /// </summary>
        public static string ParseLeaveStatusColor(string approvalStatus)
        {
            var colour = "#FFF";
            switch (approvalStatus)
            {
                case "A":
                    colour = "#52c040";
                    break;
                case "P":
                    colour = "#EBBF11";
                    break;
                // Rejected ("D") and cancelled ("C") share the same colour.
                case "D":
                    colour = "#ef2c6e";
                    break;
                case "C":
                    colour = "#ef2c6e";
                    break;
                case "X":
                    colour = "#dbdbdb";
                    break;

            }
            return colour;
        }
    }
}
