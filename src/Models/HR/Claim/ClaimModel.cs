/*
 * Represents a single claim for data binding and builds the read-only approval summary shown for
 * it. The backed properties raise change notifications when set, and a few also update derived
 * values: ClaimName rebuilds ClaimTitle, DepartureTime refreshes DepartureTimeSpan, and
 * BenefitAmount and PredefinedBenefitItemUnit each recompute TempAmount. CheckStatusIfForApproval
 * and GetRemarks read ApprovalStatusList. GetApprovalDetails combines that list with the fields
 * switched on by a ClaimSummaryTypeModel to produce approver rows and labelled fields.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Claim
{
    public class ClaimModel : HasNotifyPropertyChanged
    {
        /// <summary>
        /// Holds one entry per approval step and starts out null. Of the methods here, only
        /// GetApprovalDetails replaces null with an empty list; GetRemarks just returns "" for
        /// null, and CheckStatusIfForApproval expects the list to be assigned.
        /// </summary>
        public List<ClaimApprovalStatusModel> ApprovalStatusList;
        public List<UserApproverDto> Approvers;
        public string ReceiptCurrency { get; set; } = string.Empty;
        public string DisburseType { get; set; } = string.Empty;
        public List<AttachmentDto> AttachmentList { get; set; } = new List<AttachmentDto>();
        public string Id { get; set; }

        /// <summary>
        /// The attribute is on the private field, not the property, so ClaimCategory itself is
        /// still serialized. The same pattern repeats on the backing fields below.
        /// </summary>
        [JsonIgnore]
        private string _claimCategory = string.Empty;
        public string ClaimCategory
        {
            get
            {
                return _claimCategory;
            }
            set
            {
                _claimCategory = value;
                OnPropertyChanged("ClaimCategory");
            }
        }

        [JsonIgnore]
        private string _claimCategoryName = string.Empty;
        public string ClaimCategoryName
        {
            get
            {
                return _claimCategoryName;
            }
            set
            {
                _claimCategoryName = value;
                OnPropertyChanged("ClaimCategoryName");
            }
        }

        [JsonIgnore]
        private string _claimType = string.Empty;
        public string ClaimType
        {
            get
            {
                return _claimType;
            }
            set
            {
                _claimType = value;
                OnPropertyChanged("ClaimType");
            }
        }

        [JsonIgnore]
        private string _claimName = string.Empty;
        public string ClaimName
        {
            get
            {
                return _claimName;
            }
            set
            {
                _claimName = value;
                // The title is rebuilt only here, from whatever ClaimCategory holds at this
                // moment. ClaimCategory must therefore be set before ClaimName; changing the
                // category afterwards leaves the title stale. For example, category "Travel" then
                // name "Taxi" gives "Travel - Taxi", while setting the name first gives " - Taxi".
                ClaimTitle = ClaimCategory + " - " + ClaimName;
                OnPropertyChanged("ClaimName");
            }
        }

        [JsonIgnore]
        private string _claimTitle = string.Empty;
        /// <summary>
        /// This property is itself excluded from JSON, so the title never travels with the claim
        /// and exists only as rebuilt by the ClaimName setter.
        /// </summary>
        [JsonIgnore]
        public string ClaimTitle
        {
            get
            {
                return _claimTitle;
            }
            set
            {
                _claimTitle = value;
                OnPropertyChanged("ClaimTitle");
            }
        }

        [JsonIgnore]
        private string _claimBatchCode = string.Empty;
        public string ClaimBatchCode
        {
            get
            {
                return _claimBatchCode;
            }
            set
            {
                _claimBatchCode = value;
                OnPropertyChanged("ClaimBatchCode");
            }
        }

        [JsonIgnore]
        private DateTime _claimDate;
        public DateTime ClaimDate
        {
            get
            {
                return _claimDate;
            }
            set
            {
                _claimDate = value;
                OnPropertyChanged("ClaimDate");
            }
        }

        [JsonIgnore]
        private int _mileage;
        public int Mileage
        {
            get
            {
                return _mileage;
            }
            set
            {
                _mileage = value;
                OnPropertyChanged("Mileage");
            }
        }

        [JsonIgnore]
        private string _clinicType = string.Empty;
        public string ClinicType
        {
            get
            {
                return _clinicType;
            }
            set
            {
                _clinicType = value;
                OnPropertyChanged("ClinicType");
            }
        }

        [JsonIgnore]
        private string _illness = string.Empty;
        public string Illness
        {
            get
            {
                return _illness;
            }
            set
            {
                _illness = value;
                OnPropertyChanged("Illness");
            }
        }

        [JsonIgnore]
        private decimal _amount;
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        [JsonIgnore]
        private string _receiptNumber = string.Empty;
        public string ReceiptNumber
        {
            get
            {
                return _receiptNumber;
            }
            set
            {
                _receiptNumber = value;
                OnPropertyChanged("ReceiptNumber");
            }
        }

        /// <summary>
        /// Receipt, travelling, overtime, from, to and departure values default to the moment the
        /// model is constructed rather than to null or MinValue. An unset field therefore still
        /// formats as a real date in GetApprovalDetails.
        /// </summary>
        [JsonIgnore]
        private DateTime? _receiptDate = DateTime.Now;
        public DateTime? ReceiptDate
        {
            get
            {
                return _receiptDate;
            }
            set
            {
                _receiptDate = value;
                OnPropertyChanged("ReceiptDate");
            }
        }

        [JsonIgnore]
        private string _reasonsOrComments = string.Empty;
        public string ReasonsOrComments
        {
            get
            {
                return _reasonsOrComments;
            }
            set
            {
                _reasonsOrComments = value;
                OnPropertyChanged("ReasonsOrComments");
            }
        }

        public string EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public byte[] ProfilePhoto { get; set; }
        public string Position { get; set; }
        public DateTime ApplicationDate { get; set; }
        public DateTime CreateDate { get; set; }

        private string _claimReason = string.Empty;
        public string ClaimReason
        {
            get
            {
                return _claimReason;
            }
            set
            {
                _claimReason = value;
                OnPropertyChanged("ClaimReason");
            }
        }

        public int CreateBy { get; set; }
        public bool Sent { get; set; }

        private DateTime? _travellingDate = DateTime.Now;
        public DateTime? TravellingDate
        {
            get
            {
                return _travellingDate;
            }
            set
            {
                _travellingDate = value;
                OnPropertyChanged("TravellingDate");
            }
        }

        private string _fromLocation = string.Empty;
        public string FromLocation
        {
            get
            {
                return _fromLocation;
            }
            set
            {
                _fromLocation = value;
                OnPropertyChanged("FromLocation");
            }
        }

        private string _toLocation = string.Empty;
        public string ToLocation
        {
            get
            {
                return _toLocation;
            }
            set
            {
                _toLocation = value;
                OnPropertyChanged("ToLocation");
            }
        }

        private string _requisitionId = string.Empty;
        public string RequisitionId
        {
            get
            {
                return _requisitionId;
            }
            set
            {
                _requisitionId = value;
                OnPropertyChanged("RequisitionId");
            }
        }

        private decimal _oTunits = 0;
        public decimal OTUnits
        {
            get
            {
                return _oTunits;
            }
            set
            {
                _oTunits = value;
                OnPropertyChanged("OTUnits");
            }
        }

        private DateTime _overtimeDate = DateTime.Now;
        public DateTime OvertimeDate
        {
            get
            {
                return _overtimeDate;
            }
            set
            {
                _overtimeDate = value;
                OnPropertyChanged("OvertimeDate");
            }
        }

        private DateTime _toDate = DateTime.Now;
        public DateTime ToDate
        {
            get
            {
                return _toDate;
            }
            set
            {
                _toDate = value;
                OnPropertyChanged("ToDate");
            }
        }

        private DateTime _fromDate = DateTime.Now;
        public DateTime FromDate
        {
            get
            {
                return _fromDate;
            }
            set
            {
                _fromDate = value;
                OnPropertyChanged("FromDate");
            }
        }

        private DateTime _departureTime = DateTime.Now;
        public DateTime DepartureTime
        {
            get
            {
                return _departureTime;
            }
            set
            {
                _departureTime = value;
                // Keeps DepartureTimeSpan in step with this value; for example, a time of 14:30
                // sets the span to 14:30:00. The sync runs one way only: assigning
                // DepartureTimeSpan directly leaves DepartureTime unchanged.
                DepartureTimeSpan = value.TimeOfDay;
                OnPropertyChanged("DepartureTime");
            }
        }

        /// <summary>
        /// Initialised on its own rather than from _departureTime. GetApprovalDetails reads this
        /// span, not DepartureTime, when it shows the departure time.
        /// </summary>
        private TimeSpan _departureTimeSpan = DateTime.Now.TimeOfDay;
        public TimeSpan DepartureTimeSpan
        {
            get
            {
                return _departureTimeSpan;
            }
            set
            {
                _departureTimeSpan = value;
                OnPropertyChanged("DepartureTimeSpan");
            }
        }

        public string ApprovalStatus { get; set; }
        public int EmployeeClaimBatchControlId { get; set; }
        public string BatchCode { get; set; }
        public string BatchName { get; set; }
        public string ProjectCode { get; set; }
        public string ProjectName { get; set; }
        public decimal BudgetAmount { get; set; }
        public byte[] Attachment { get; set; }
        public bool HasProfilePhoto
        {
            get
            {
                if (ProfilePhoto == null)
                    return false;
                if (ProfilePhoto.Length == 0)
                    return false;
                // GetUpperBound(0) is Length - 1, so a photo needs at least three bytes to count.
                if (ProfilePhoto.GetUpperBound(0) < 2)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Recomputed through StatusEnum on every read, so it always reflects the ApprovalStatus
        /// string last assigned.
        /// </summary>
        public StatusEnum.ApprovalStatusEnum StatusCode
        {
            get
            {
                return StatusEnum.GetApprovalFromEnum(ApprovalStatus);
            }
        }

        /// <summary>
        /// Both flags are constant true and excluded from JSON. They do not depend on ClaimType or
        /// any other field.
        /// </summary>
        [JsonIgnore]
        public bool IsMileage => true;

        [JsonIgnore]
        public bool IsMedical => true;

        /// <summary>
        /// Returns true only when all of these hold: the claim is not already approved overall, it
        /// has approval entries, and at least one entry for the given personal id is still pending.
        /// EmployeeDetails is dereferenced on every entry, so each entry needs one.
        /// </summary>
        public bool CheckStatusIfForApproval(string currentLoggedInPersonalId)
        {
            // An approved claim is never actionable, whatever its individual steps still say.
            if (ApprovalStatus == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.APPROVED))
            {
                return false;
            }

            if (ApprovalStatusList.Count == 0)
            {
                return false;
            }

            // The same person can hold several steps, so every matching entry is collected rather
            // than just the first.
            var approverPositionList = ApprovalStatusList.Where(x => x.EmployeeDetails.PersonalId == currentLoggedInPersonalId).ToList();

            if (approverPositionList.Count == 0)
            {
                return false;
            }

            // For example, a person with one approved step and one pending step gets true, because
            // only one pending match is needed.
            return approverPositionList.Any(x => x.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING));
        }

        /// <summary>
        /// Joins each step's remarks in list order with "\n". A newline is inserted only once some
        /// text has been collected, so empty remarks at the start leave no leading break. For
        /// example, remarks ["", "OK", "", "Fine"] give "OK\n\nFine", and a null remark adds
        /// nothing.
        /// </summary>
        public string GetRemarks()
        {
            if (ApprovalStatusList == null || ApprovalStatusList.Count == 0)
                return "";

            string remarks = "";
            ApprovalStatusList.ForEach(x =>
            {
                if (remarks != "")
                    remarks += "\n";

                remarks += x.Remarks;
            });
            return remarks;
        }

        /// <summary>
        /// BenefitAmount and TempAmount are both excluded from JSON. TempAmount exists only as the
        /// product recomputed by the two setters below.
        /// </summary>
        [JsonIgnore]
        private decimal _benefitAmount;
        [JsonIgnore]
        public decimal BenefitAmount
        {
            get
            {
                return _benefitAmount;
            }
            set
            {
                _benefitAmount = value;
                OnPropertyChanged("BenefitAmount");
                // TempAmount is recomputed after the BenefitAmount notification fires, so
                // listeners on BenefitAmount still see the old product. For example, an amount of
                // 12.5 with a unit of 4 gives 50.
                TempAmount = (_benefitAmount * PredefinedBenefitItemUnit);
            }
        }

        [JsonIgnore]
        private decimal _tempAmount;
        [JsonIgnore]
        public decimal TempAmount
        {
            get
            {
                return _tempAmount;
            }
            set
            {
                _tempAmount = value;
                OnPropertyChanged("TempAmount");
            }
        }

        [JsonIgnore]
        private string _benefit = string.Empty;
        public string PredefinedBenefitItem
        {
            get
            {
                return _benefit;
            }
            set
            {
                _benefit = value;
                OnPropertyChanged("PredefinedBenefitItem");
            }
        }

        [JsonIgnore]
        private decimal _benefitUnit;
        public decimal PredefinedBenefitItemUnit
        {
            get
            {
                return _benefitUnit;
            }
            set
            {
                _benefitUnit = value;
                OnPropertyChanged("PredefinedBenefitItemUnit");
                // Mirrors the BenefitAmount setter, so TempAmount stays equal to unit times amount
                // whichever of the two is set last.
                TempAmount = (_benefitUnit * BenefitAmount);
            }
        }

        public string ReferenceNumber { get; set; }
        public string Project { get; set; }
        public string LocationFrom { get; set; }
        public string LocationTo { get; set; }
        public DateTime ApprovedDate { get; set; }
        public bool IsPushBack { get; set; }
        public DateTime PushBackDate { get; set; }
        public string PushBackRemarks { get; set; }
        public DateTime UpdateDate { get; set; }
        public int UpdateBy { get; set; }
        /// <summary>
        /// Builds the approval view for this claim. It first adds one approver row per approval
        /// step, then adds fixed and optional labelled fields in display order. ApproverPosition
        /// records where "Requested On" sits. When isApprovalDisplay is false, the superior
        /// comments are appended at the end.
        /// </summary>
        public ApprovalDetailsModel GetApprovalDetails(bool isApprovalDisplay, ClaimSummaryTypeModel claimType)
        {
            var ApprovalDetails = new ApprovalDetailsModel();

            // Assigns the empty list back to the model, so this call changes ApprovalStatusList
            // from null for later callers too.
            if (ApprovalStatusList == null)
            {
                ApprovalStatusList = new List<ClaimApprovalStatusModel>();
            }

            foreach (var item in ApprovalStatusList)
            {
                // Verifier steps show the group name and the verifier display name on two lines.
                // Other steps show the employee's name, which requires EmployeeDetails on those
                // entries.
                ApprovalDetails.Approvers.Add(new ApproverDetailsItem() { Status = StatusEnum.GetApprovalStatusDescription(item.Status), Level = item.CurrStep.ToString() ?? "", Name = item.IsVerifier ? item.VerifierGroupName + Environment.NewLine + item.VerifierDisplayName : item.EmployeeDetails.Name });
            }

            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_submission_2.png", Field = "Claim Batch", Value = BatchName + Environment.NewLine + BatchCode });
            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_submission_2.png", Field = "Claim Category", Value = ClaimCategory });
            // The "Advance" disburse type shows BudgetAmount labelled "Budget Amount". Any other
            // value, including the default empty string, shows the receipt Amount instead.
            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_amount.png", Field = DisburseType == "Advance" ? "Budget Amount" : "Receipt Amount", Value = AmountHelpers.FormatAmountWithCurrency(DisburseType == "Advance" ? BudgetAmount : Amount, true, "") });

            if (claimType.ESSReceiptDate)
            {
                // string.Format writes a null ReceiptDate as an empty string, so the field still
                // appears, just blank.
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_7.png", Field = "Receipt Date", Value = string.Format("{0:MMM d, yyyy}", ReceiptDate) });
            }
            if (claimType.ESSReceiptNumber)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_receipt.png", Field = "Receipt Number", Value = ReceiptNumber });
            }
            if (claimType.ESSProjectCode)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_receipt.png", Field = "Project", Value = ProjectName });
            }
            if (claimType.ESSOvertimeDate)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_7.png", Field = "Overtime Date", Value = string.Format("{0:MMM d, yyyy}", OvertimeDate) });
            }
            if (claimType.ESSOvertimeUnit)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_time_2.png", Field = "Overtime Unit", Value = OTUnits.ToString() });
            }
            if (claimType.ESSDepartureTime)
            {
                // Formats only the time of day by adding the span to today's date. For example, a
                // span of 14:30 shows as "02:30 PM".
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_7.png", Field = "Departure Time", Value = string.Format("{0:hh:mm tt}", DateTime.Now.Date + DepartureTimeSpan) });
            }
            if (claimType.ESSFromDate)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_7.png", Field = "From Date", Value = string.Format("{0:MMM d, yyyy}", FromDate) });
            }
            if (claimType.ESSToDate)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_7.png", Field = "To Date", Value = string.Format("{0:MMM d, yyyy}", ToDate) });
            }
            if (claimType.ESSTravellingDate)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_7.png", Field = "Traveling Date", Value = string.Format("{0:MMM d, yyyy}", TravellingDate) });
            }
            if (claimType.ESSFromLocation)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_location.png", Field = "From Location", Value = FromLocation });
            }
            if (claimType.ESSToLocation)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_location.png", Field = "To Location", Value = ToLocation });
            }
            if (claimType.ESSClinicType)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_clinic.png", Field = "Clinic Type", Value = ClinicType });
            }
            if (claimType.ESSIllness)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_illness.png", Field = "Illness", Value = Illness });
            }
            if (claimType.IsUseUOMRate)
            {
                // Inside this block the inner condition is already true, so the unit is always
                // appended: Mileage, then a space, then UomType.
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_mileage.png", Field = "Given Mileage", Value = Mileage.ToString() + (claimType.IsUseUOMRate ? " " + claimType.UomType : "") });
            }
            // The reason is shown when it is either enabled or mandatory for the claim type.
            if (claimType.ESSReason || claimType.ReasonIsMandatory)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_pencil.png", Field = "Claim Reason", Value = this.ClaimReason });
            }
            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_pencil.png", Field = "Reason(s) or Comments", Value = ReasonsOrComments });
            if (claimType.ESSRequisitionID)
            {
                ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_submission_2.png", Field = "Requisition Id", Value = RequisitionId });
            }

            // Records the index that "Requested On" is about to take. For example, with no
            // optional flags set, the fields are batch, category, amount and comments, so the
            // position is 4.
            ApprovalDetails.ApproverPosition = ApprovalDetails.Fields.Count;

            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_calendar_5.png", Field = "Requested On", Value = string.Format("{0:MMM d, yyyy hh:mm tt}", ApplicationDate) });

            // The approval display stops here, leaving out the superior comments gathered from
            // earlier steps.
            if (isApprovalDisplay)
            {
                return ApprovalDetails;
            }

            // GetRemarks joins every step's remarks, one per line.
            ApprovalDetails.Fields.Add(new ApprovalDetailsFieldItem() { Image = "ic_comment_2.png", Field = "Superior Comment(s)", Value = GetRemarks() });
            return ApprovalDetails;

        }
    }
}
