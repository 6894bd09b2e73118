/*
 * Maps approval status letters between raw strings, ApprovalStatusEnum values, display text, a
 * one-letter code and a colour. GetApprovalFromEnum is the common first step: the string overloads
 * and the update-profile helpers all parse first and then switch on the enum. Any unknown, null or
 * empty string therefore ends up as NULL. A separate pair of helpers supplies the wording and
 * colour for profile update requests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Xamarin.Forms;

namespace DaltaLio.Helpers.Enums
{
    public class StatusEnum
    {
        /// <summary>
        /// The code letters do not always match the names: REJECTED is "D" and DRAFT is "X". NULL
        /// is 7, the highest value, and has no letter.
        /// </summary>
        public enum ApprovalStatusEnum
        {
            [Description("X")]
            DRAFT = 1,
            [Description("P")]
            PENDING = 2,
            [Description("A")]
            APPROVED = 3,
            [Description("D")]
            REJECTED = 4,
            [Description("C")]
            CANCELLED = 5,
            [Description("H")]
            ONHOLD = 6,
            [Description("")]
            NULL = 7
        }

        public static ApprovalStatusEnum GetApprovalFromEnum(string str)
        {
            // Uppercasing lets "a" parse as APPROVED; null or empty input is left as is and
            // reaches the default branch, returning NULL.
            if (str != null && !String.IsNullOrEmpty(str)) { str = str.ToUpper(); } else { GetApprovalStatusCode(ApprovalStatusEnum.PENDING); }

            switch (str)
            {
                case "X":
                    return ApprovalStatusEnum.DRAFT;
                case "P":
                    return ApprovalStatusEnum.PENDING;
                case "A":
                    return ApprovalStatusEnum.APPROVED;
                case "D":
                    return ApprovalStatusEnum.REJECTED;
                case "C":
                    return ApprovalStatusEnum.CANCELLED;
                case "H":
                    return ApprovalStatusEnum.ONHOLD;
                default:
                    return ApprovalStatusEnum.NULL;
            }
        }

        public static String GetApprovalStatusDescription(string str)
        {
            return GetApprovalStatusDescription(GetApprovalFromEnum(str));
        }

        public static String GetApprovalStatusDescription(ApprovalStatusEnum statusEnum)
        {
            switch (statusEnum)
            {
                case ApprovalStatusEnum.DRAFT: return "Draft";
                case ApprovalStatusEnum.PENDING: return "Pending";
                case ApprovalStatusEnum.APPROVED: return "Approved";
                case ApprovalStatusEnum.REJECTED: return "Rejected";
                case ApprovalStatusEnum.CANCELLED: return "Cancelled";
                case ApprovalStatusEnum.ONHOLD: return "On Hold";
                default: return "";
            }
        }

        public static string GetApprovalStatusCode(ApprovalStatusEnum approvalStatusEnum)
        {
            switch (approvalStatusEnum)
            {
                case ApprovalStatusEnum.DRAFT: return "X";
                case ApprovalStatusEnum.PENDING: return "P";
                case ApprovalStatusEnum.APPROVED: return "A";
                case ApprovalStatusEnum.REJECTED: return "D";
                case ApprovalStatusEnum.CANCELLED: return "C";
                case ApprovalStatusEnum.ONHOLD: return "H";
                default: return "";
            }
        }

        public static Color GetStatusColor(string str)
        {
            return GetStatusColor(GetApprovalFromEnum(str));
        }

        /// <summary>
        /// DRAFT, CANCELLED and ONHOLD share one colour. NULL, which is also what null or empty
        /// strings parse to, gets Transparent, unlike DocStatusEnum, which returns White for empty
        /// input.
        /// </summary>
        public static Color GetStatusColor(ApprovalStatusEnum approvalStatusEnum)
        {
            switch (approvalStatusEnum)
            {
                case ApprovalStatusEnum.DRAFT:
                    return Color.FromHex("999999");
                case ApprovalStatusEnum.PENDING:
                    return Color.FromHex("EBBF11");
                case ApprovalStatusEnum.APPROVED:
                    return Color.FromHex("52c040");
                case ApprovalStatusEnum.REJECTED:
                    return Color.FromHex("ef2c6e");
                case ApprovalStatusEnum.CANCELLED:
                    return Color.FromHex("999999");
                case ApprovalStatusEnum.ONHOLD:
                    return Color.FromHex("999999");
                default: return Color.Transparent;
            }
        }

        /// <summary>
        /// Enum.GetValues yields the values 1 to 7 in order, so the list is X, P, A, D, C, H and
        /// finally an empty string for NULL, seven entries in all.
        /// </summary>
        public static List<string> GetAllStatuses()
        {
            List<String> statusList = new List<string>();

            foreach (ApprovalStatusEnum status in (ApprovalStatusEnum[])Enum.GetValues(typeof(ApprovalStatusEnum)))
            {
                statusList.Add(GetApprovalStatusCode(status));
            }
            return statusList;
        }

        /// <summary>
        /// Approved and rejected requests both read "Last Approval"; drafts, cancelled, on-hold and
        /// unknown codes give an empty string.
        /// </summary>
        public static String GetUpdateProfileStatusDescription(String str)
        {
            ApprovalStatusEnum approvalStatus = GetApprovalFromEnum(str);
            switch (approvalStatus)
            {
                case ApprovalStatusEnum.PENDING: return "Pending Approval";
                case ApprovalStatusEnum.APPROVED: 
                case ApprovalStatusEnum.REJECTED: return "Last Approval";
                default: return "";
            }
        }

        /// <summary>
        /// Only PENDING gets the same colour as the pending approval status; every other code,
        /// including null or unknown input, gets the second colour.
        /// </summary>
        public static Color GetUpdateProfileStatusColor(string str)
        {
            ApprovalStatusEnum approvalStatus = GetApprovalFromEnum(str);
            if (approvalStatus == ApprovalStatusEnum.PENDING)
                return Color.FromHex("EBBF11");
            else
                return Color.FromHex("3999D1");
        }
    }
}
