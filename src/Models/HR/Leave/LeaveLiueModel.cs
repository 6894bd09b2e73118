/*
 * Extends the base leave record with an in-lieu replacement day and an in-lieu balance held as
 * text, and re-declares RemainingBalance and GetApprovalDetails with `new`. Because they hide the
 * base members rather than override them, these versions run only when the object is reached
 * through a LeaveLiueModel reference; a LeaveModel reference reaches the base ones. The copy
 * constructor lifts four identifying fields from an existing LeaveModel. GetApprovalDetails fills
 * the approver rows first, then the in-lieu fields, and adds superior comments only outside
 * approval display.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Leave
{
    public class LeaveLiueModel : LeaveModel
    {
        /// <summary>
        /// Backing field for ReplacementDay so that its setter can raise a change notification.
        /// </summary>
        [JsonIgnore]
        private string _replacementDay = null;
        [JsonProperty("replacementDay")]
        public string ReplacementDay { get => _replacementDay;
            set
            {
                _replacementDay = value;
                OnPropertyChanged("ReplacementDay");
            }
        }
        /// <summary>
        /// Kept as a string and pasted unchanged into RemainingBalance, so no number formatting is
        /// applied to it.
        /// </summary>
        [JsonProperty("inLieuBalance")]
        public string InLieuBalance { get; set; }

        public LeaveLiueModel() { }

        /// <summary>
        /// Copies only Id, type, name and status; dates, working date, status lists and the
        /// remaining fields stay at their defaults.
        /// </summary>
        public LeaveLiueModel(LeaveModel leaveModel)
        {
            Id = leaveModel.Id;
            LeaveType = leaveModel.LeaveType;
            LeaveName = leaveModel.LeaveName;
            ApprovalStatus = leaveModel.ApprovalStatus;
        }

        /// <summary>
        /// Uses InLieuBalance instead of the base numeric Balance, e.g. "2" with LeaveName
        /// "Replacement" gives "2 Replacement remaining"; a null InLieuBalance concatenates as
        /// empty, giving " Replacement remaining".
        /// </summary>
        public new string RemainingBalance
        {
            get
            {
                return InLieuBalance + " " + LeaveTypeDescription + " remaining";
            }
        }

        /// <summary>
        /// Sets ApproverPosition to 4 where the base uses 3, and unlike the base it fills the
        /// approver lists before the fields and does not check IsViewFromCalendar.
        /// </summary>
        public new ApprovalDetailsModel GetApprovalDetails(bool isApprovalDisplay)
        {
            var details = new ApprovalDetailsModel();
            details.ApproverPosition = 4;

            // Null lists are replaced on the model itself, so the loops below run over empty lists
            // instead of failing, and later callers see the empty lists too.
            if (ApprovalStatusList == null)
            {
                ApprovalStatusList = new List<LeaveApprovalStatusModel>();
            }

            if (CancellationStatusList == null)
            {
                CancellationStatusList = new List<LeaveApprovalStatusModel>();
            }

            foreach (var approved in ApprovalStatusList)
            {
                // Verifier entries show the group name and the verifier's display name on two
                // lines; other entries show the employee's name, so EmployeeDetails must be set
                // for them.
                details.Approvers.Add(new ApproverDetailsItem
                {
                    Status = LeaveHelper.ParseLeaveStatus(approved.Status),
                    Level = approved.CurrStep.ToString() ?? "",
                    Name = approved.IsVerifier ? approved.VerifierGroupName + Environment.NewLine + approved.VerifierDisplayName : approved.EmployeeDetails.Name,
                });
            }

            foreach (var approved in CancellationStatusList)
            {
                details.CancelApprovers.Add(new ApproverDetailsItem
                {
                    Status = LeaveHelper.ParseLeaveStatus(approved.Status),
                    Level = approved.CurrStep.ToString() ?? "",
                    Name = approved.IsVerifier ? approved.VerifierGroupName + Environment.NewLine + approved.VerifierDisplayName : approved.EmployeeDetails.Name,
                });
            }

            // A null WorkingDate formats as an empty value.
            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_calendar_5.png",
                Field = "Working Date",
                Value = $"{WorkingDate:MMM d, yyyy}"
            });

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_change_shift.png",
                Field = "Replacement Day",
                Value = ReplacementDay
            });

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_pencil.png",
                Field = "Reason",
                Value = Reason
            });

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_comment_1.png",
                Field = "Additional Comment",
                Value = AdditionalComment
            });

            // Date and upper-cased 12-hour time joined by a space; a null ApplicationDate leaves
            // only that single space.
            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_calendar_5.png",
                Field = "Requested On",
                Value = $"{ApplicationDate?.ToString("MMM d, yyyy")} {ApplicationDate?.ToString("hh:mm tt").ToUpper()}"
            });

            // Approval display ends here, so superior comments are left out.
            if (isApprovalDisplay == true)
            {
                return details;
            }

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_comment_2.png",
                Field = "Superior Comment(s)",
                Value = GetRemarks()
            });

            return details;
        }
    }
}
