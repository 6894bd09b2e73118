/*
 * Models one leave application for data binding: editable fields raise change notifications, and
 * read-only properties format dates, durations, balances and progress widths for display.
 * LeaveType "LEAVE_IN_LIEU" switches the date shown to WorkingDate. The approval and cancellation
 * status lists feed IsForCurrentUserApproval, GetRemarks and GetApprovalDetails, and
 * GetApprovalDetails replaces null lists with empty ones on the object. IsViewFromCalendar and
 * IsPendingCancellation decide whether cancellation is offered and which status list applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Models.HR.Leave
{
    /// <summary>
    /// Change notifications come from HasNotifyPropertyChanged; properties with plain auto setters
    /// raise none.
    /// </summary>
    public class LeaveModel : HasNotifyPropertyChanged
    {
        public string Id { get; set; }

        /// <summary>
        /// Backing fields are marked JsonIgnore so only the public properties are serialised.
        /// </summary>
        [JsonIgnore]
        private string _leaveName = null;

        [JsonIgnore]
        private string _leaveType = null;

        [JsonIgnore]
        private string _approvalStatus = null;

        [JsonIgnore]
        private DateTime? _leaveStartDate = null;

        [JsonIgnore]
        private DateTime? _leaveEndDate = null;

        [JsonIgnore]
        private DateTime? _workingDate = null;

        [JsonIgnore]
        private string _reliefStaff = null;

        [JsonIgnore]
        private string _additionalComment = null;

        [JsonIgnore]
        private string _reason = null;

        public string LeaveName
        {
            get => _leaveName;
            set
            {
                _leaveName = value;
                OnPropertyChanged("LeaveName");
            }
        }

        public string LeaveType
        {
            get => _leaveType;
            set
            {
                _leaveType = value;
                OnPropertyChanged("LeaveType");
            }
        }

        public string ApprovalStatus
        {
            get => _approvalStatus;
            set
            {
                _approvalStatus = value;
                OnPropertyChanged("ApprovalStatus");
            }
        }

        public DateTime? ApplicationDate { get; set; }

        public DateTime? LeaveStartDate
        {
            get => _leaveStartDate;
            set
            {
                _leaveStartDate = value;
                OnPropertyChanged("LeaveStartDate");
            }
        }

        public DateTime? LeaveEndDate
        {
            get => _leaveEndDate;
            set
            {
                _leaveEndDate = value;
                OnPropertyChanged("LeaveEndDate");
            }
        }

        public string CreateDate { get; set; }

        public DateTime? WorkingDate
        {
            get => _workingDate;
            set
            {
                _workingDate = value;
                OnPropertyChanged("WorkingDate");
            }
        }

        /// <summary>
        /// Chooses CancellationStatusList over ApprovalStatusList in IsForCurrentUserApproval and
        /// makes IsCancellable false.
        /// </summary>
        public bool IsPendingCancellation { get; set; } = false;

        /// <summary>
        /// Not serialised; when true it turns off IsCancellable and IsForCancelApplication and
        /// makes GetApprovalDetails return without approver lists.
        /// </summary>
        [JsonIgnore]
        public bool IsViewFromCalendar { get; set; } = false;

        public string ReliefStaff
        {
            get => _reliefStaff;
            set
            {
                _reliefStaff = value;
                OnPropertyChanged("ReliefStaff");
            }
        }

        public string AdditionalComment
        {
            get => _additionalComment;
            set
            {
                _additionalComment = value;
                OnPropertyChanged("AdditionalComment");
            }
        }

        [JsonProperty("reason")]
        public string Reason
        {
            get => _reason;
            set
            {
                _reason = value;
                OnPropertyChanged("Reason");
            }
        }

        public string ClinicType { get; set; }
        public string Illness { get; set; }
        public double Duration { get; set; }
        public double Balance { get; set; }
        public double Entitlement { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeId { get; set; }
        public byte[] ProfilePhoto { get; set; }
        public string Position { get; set; }
        public bool SendAlert { get; set; } = false;
        public string AlertMessage { get; set; }
        public double BalanceProgress { get; set; }

        [JsonIgnore]
        private List<AttachmentDto> _attachmentList = new List<AttachmentDto>();

        public List<AttachmentDto> AttachmentList
        {
            get => _attachmentList;
            set
            {
                _attachmentList = value;
                OnPropertyChanged("AttachmentList");
            }
        }

        public bool HalfDay { get; set; } = false;
        public int HalfDayType { get; set; }

        /// <summary>
        /// Needs at least three bytes: GetUpperBound(0) is the last index, so arrays of one or two
        /// bytes (upper bound 0 or 1) count as no photo.
        /// </summary>
        public bool HasProfilePhoto
        {
            get
            {
                if (ProfilePhoto == null || ProfilePhoto.Length == 0 ||
                    ProfilePhoto.GetUpperBound(0) <= 1) return false;
                return true;
            }
        }

        /// <summary>
        /// In-lieu leave shows only WorkingDate. With both dates null the result is "--". When both
        /// dates share a year only the end carries the year ("MMM d - MMM d, yyyy"), otherwise both
        /// do. If exactly one date is null the years compare unequal and the null side formats as
        /// empty, e.g. " - &lt;end date&gt;". Equal start and end, compared including time,
        /// collapse to one date.
        /// </summary>
        public string LeaveDate
        {
            get
            {
                if (LeaveType == "LEAVE_IN_LIEU")
                    return $"{WorkingDate:MMM d, yyyy}";

                if (LeaveStartDate == null && LeaveEndDate == null) return "--";

                bool SameYear = LeaveStartDate?.Year == LeaveEndDate?.Year;
                bool SameDate = LeaveStartDate == LeaveEndDate;

                string dateFormat = SameYear ? "{0:MMM d}" : "{0:MMM d, yyyy}";

                string fromToDate = dateFormat + " - " + "{1:MMM d, yyyy}";
                string formattedLeaveDate = String.Format(fromToDate, LeaveStartDate, LeaveEndDate);

                if (!SameDate) return formattedLeaveDate;
                else return $"{LeaveStartDate:MMM d, yyyy}";
            }
        }

        public bool IsLeaveLieuType
        {
            get
            {
                return LeaveType == "LEAVE_IN_LIEU";
            }
        }

        /// <summary>
        /// A non-empty LeaveName wins; otherwise the LeaveType code is passed to
        /// LeaveHelper.ParseLeaveType for a readable name.
        /// </summary>
        public string LeaveTypeDescription
        {
            get
            {
                // dynamic leave type
                if (LeaveName != null && !LeaveName.Equals(""))
                {
                    return LeaveName;
                }

                // code leave type
                return LeaveHelper.ParseLeaveType(LeaveType);
            }
        }

        /// <summary>
        /// Converts the ApprovalStatus string with StatusEnum on every read.
        /// </summary>
        public StatusEnum.ApprovalStatusEnum StatusCode
        {
            get
            {
                return StatusEnum.GetApprovalFromEnum(ApprovalStatus);
            }
        }

        /// <summary>
        /// The checks run in order: calendar view and pending cancellation refuse first, an
        /// approved leave whose end has passed refuses next, and only pending or approved leave can
        /// be cancelled. A null LeaveEndDate makes the `&lt;` comparison false, so approved leave
        /// without an end date stays cancellable.
        /// </summary>
        public bool IsCancellable
        {
            get
            {
                if (IsViewFromCalendar == true)
                {
                    return false;
                }

                if (IsPendingCancellation == true)
                {
                    return false;
                }

                if (StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED)
                {
                    if (LeaveEndDate < DateTime.Now) return false;
                }

                return (StatusCode == StatusEnum.ApprovalStatusEnum.PENDING || StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED);
            }
        }

        /// <summary>
        /// True only for a pending cancellation that is not being viewed from the calendar.
        /// </summary>
        public bool IsForCancelApplication
        {
            get
            {
                if (IsViewFromCalendar == true)
                {
                    return false;
                }

                return IsPendingCancellation;
            }
        }

        /// <summary>
        /// Public fields, not notifying properties; they may be null until GetApprovalDetails fills
        /// in empty lists.
        /// </summary>
        public List<LeaveApprovalStatusModel> ApprovalStatusList;
        public List<LeaveApprovalStatusModel> CancellationStatusList;

        /// <summary>
        /// Precondition: the list chosen by IsPendingCancellation must be set. Returns true when
        /// any entry whose employee personal id matches the given id still has the pending status
        /// code; entries must have EmployeeDetails set.
        /// </summary>
        public bool IsForCurrentUserApproval(string currentLoggedInPersonalId)
        {
            var approvalStatusList = IsPendingCancellation ? CancellationStatusList : ApprovalStatusList;
            if (approvalStatusList.Count == 0)
            {
                return false;
            }

            var currentPendingApproval = approvalStatusList.Where(x => x.EmployeeDetails.PersonalId == currentLoggedInPersonalId).ToList();

            if (currentPendingApproval.Count == 0)
            {
                return false;
            }

            return currentPendingApproval.Any(x => x.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING));
        }

        /// <summary>
        /// Plural only above 1: 1 gives "1 day", 0.5 gives "0.5 day", 1.5 gives "1.5 days".
        /// </summary>
        public string FormattedDuration
        {
            get
            {
                return Duration.ToString() + " " + (Duration > 1 ? "days" : "day");
            }
        }

        /// <summary>
        /// Star width of the balance part; paired with GradientUsedProgress it splits a row, e.g.
        /// progress 30 gives 30 and 70 stars. Zero progress returns an absolute width of 0 through
        /// GridLength's implicit conversion.
        /// </summary>
        public GridLength GradientBalanceProgress
        {
            get
            {
                if (BalanceProgress == 0)
                {
                    return 0;
                }

                return new GridLength(BalanceProgress, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Star width of the used part, the rest of 100; e.g. 30 gives 70. Zero width when progress
        /// is 100.
        /// </summary>
        public GridLength GradientUsedProgress
        {
            get
            {
                if (BalanceProgress == 100)
                {
                    return 0;
                }

                return new GridLength(100 - BalanceProgress, GridUnitType.Star);
            }
        }

        public string RemainingBalance
        {
            get
            {
                return Balance + " " + LeaveTypeDescription + " remaining";
            }
        }

        /// <summary>
        /// Approval remarks come first, then a line break and the cancellation remarks only when
        /// there are any.
        /// </summary>
        public string GetRemarks()
        {
            var cancelRemarks = GetRemarks(CancellationStatusList);
            var approvalRemarks = GetRemarks(ApprovalStatusList) + (cancelRemarks != "" ? "\n" : "") + cancelRemarks;
            return approvalRemarks;
        }

        /// <summary>
        /// A line break is added before each entry once text exists, even when that entry has no
        /// remark, e.g. remarks "A", null, "B" give "A\n\nB"; empty entries before the first remark
        /// add nothing.
        /// </summary>
        public string GetRemarks(List<LeaveApprovalStatusModel> source)
        {
            if (source == null || source.Count == 0)
            {
                return "";
            }

            var remarks = "";

            source.ForEach(delegate (LeaveApprovalStatusModel x)
            {
                if (remarks != "")
                {
                    remarks += "\n";
                }

                if (x.Remarks != "" && x.Remarks != null)
                {
                    remarks += x.Remarks;
                }
            });

            return remarks;
        }

        public LeaveModel() { }

        /// <summary>
        /// Copies six fields through the setters, so each raises its change notification; lists,
        /// comments and numbers are not copied.
        /// </summary>
        public LeaveModel(LeaveModel leaveModel)
        {
            Id = leaveModel.Id;
            LeaveType = leaveModel.LeaveType;
            LeaveName = leaveModel.LeaveName;
            ApprovalStatus = leaveModel.ApprovalStatus;
            LeaveStartDate = leaveModel.LeaveStartDate;
            LeaveEndDate = leaveModel.LeaveEndDate;
        }

        /// <summary>
        /// Fields come first with ApproverPosition 3; calendar view returns only those fields, and
        /// approval display also gets approvers but no superior comments.
        /// </summary>
        public ApprovalDetailsModel GetApprovalDetails(bool isApprovalDisplay)
        {
            var details = new ApprovalDetailsModel();
            details.ApproverPosition = 3;

            // The empty lists are stored on the model, so IsForCurrentUserApproval no longer meets
            // a null list afterwards.
            if (ApprovalStatusList == null)
            {
                ApprovalStatusList = new List<LeaveApprovalStatusModel>();
            }

            if (CancellationStatusList == null)
            {
                CancellationStatusList = new List<LeaveApprovalStatusModel>();
            }

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_user_2.png",
                Field = "Relief Staff",
                Value = ReliefStaff
            });

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_clinic.png",
                Field = "Clinic Type",
                Value = ClinicType
            });

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_illness.png",
                Field = "Illness",
                Value = Illness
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

            details.Fields.Add(new ApprovalDetailsFieldItem
            {
                Image = "ic_calendar_5.png",
                Field = "Requested On",
                Value = $"{ApplicationDate?.ToString("MMM d, yyyy")} {ApplicationDate?.ToString("hh:mm tt").ToUpper()}"
            });

            // From the calendar no approver or cancel-approver rows are added.
            if (IsViewFromCalendar == true)
            {
                return details;
            }

            foreach (var approved in ApprovalStatusList)
            {
                // Verifier entries show group and display name on two lines; other entries need
                // EmployeeDetails for the name.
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


            // Superior comments are left out of the approval display.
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
