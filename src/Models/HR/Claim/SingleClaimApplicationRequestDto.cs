/*
 * Carries one claim line in the shape of an application request; it is the element type of
 * ClaimApplicationRequestDto.ClaimDetails. Fields start as empty strings, empty lists and the
 * current time for dates. The four-argument constructor copies values from a ClaimModel and uses
 * the claim type's ESS flags to blank out fields that the type does not collect. A private helper
 * can rebuild the attachment list from AttachmentFile objects.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Models.Common;

namespace DaltaLio.Models.HR.Claim
{
    public class SingleClaimApplicationRequestDto
    {
        public string ClaimName { get; set; } = string.Empty;
        public string ClaimCategory { get; set; } = string.Empty;
        public string ClaimType { get; set; } = string.Empty;
        /// <summary>
        /// Initializers run at construction, so each date default is the clock time when the object
        /// was created. The copying constructor overwrites all of these dates.
        /// </summary>
        public DateTime ClaimDate { get; set; } = DateTime.Now;
        public decimal Amount { get; set; }
        public string ClaimReason { get; set; } = string.Empty;
        public string ReasonsOrComments { get; set; } = string.Empty;
        public List<AttachmentDto> AttachmentList { get; set; } = new List<AttachmentDto>();
        public string ClinicType { get; set; } = string.Empty;
        public string Illness { get; set; } = string.Empty;
        public int Mileage { get; set; }
        public bool IsDraft { get; set; }
        public DateTime? TravellingDate { get; set; } = DateTime.Now;
        public string FromLocation { get; set; } = string.Empty;
        public string ToLocation { get; set; } = string.Empty;
        public int ReceiptCurrencyId { get; set; }
        public string RequisitionId { get; set; } = string.Empty;
        public decimal OTUnits { get; set; }
        public DateTime OvertimeDate { get; set; } = DateTime.Now;
        public DateTime ToDate { get; set; } = DateTime.Now;
        public DateTime FromDate { get; set; } = DateTime.Now;
        public DateTime DepartureTime { get; set; } = DateTime.Now;
        public string ReceiptCurrency { get; set; } = string.Empty;
        public DateTime? ReceiptDate { get; set; } = DateTime.Now;
        public string ReceiptNumber { get; set; } = string.Empty;
        public int EmployeeClaimBatchControlId { get; set; }
        public string PredefinedBenefitItem { get; set; } = string.Empty;
        public decimal PredefinedBenefitItemUnit { get; set; }
        public string ReferenceNumber { get; set; }
        public string Project { get; set; }
        public string LocationFrom { get; set; }
        public string LocationTo { get; set; }
        /// <summary>
        /// The copying constructor never sets this, so it stays an empty list there;
        /// ReceiptCurrencyId, ReceiptCurrency and IsPushBack also keep their defaults.
        /// </summary>
        public List<UserApproverDto> Approvers { get; set; } = new List<UserApproverDto>();
        public DateTime ApprovedDate { get; set; }
        public bool IsPushBack { get; set; }
        public DateTime PushBackDate { get; set; }
        public string PushBackRemarks { get; set; }
        public string DisburseType { get; set; }
        public decimal? BudgetAmount { get; set; }
        public decimal TempAmount { get; set; }

        public SingleClaimApplicationRequestDto(){ }

        /// <summary>
        /// A null claimType copies every field as is. A non-null claimType copies a gated field
        /// only when its ESS flag is true and sends an empty string otherwise. The field
        /// initializers run before this body.
        /// </summary>
        public SingleClaimApplicationRequestDto(ClaimModel claimModel, bool isDraft, ClaimSummaryTypeModel claimType, int batchId)
        {
            ClaimName = claimModel.ClaimName;
            ClaimCategory = claimModel.ClaimCategory;
            ClaimType = claimModel.ClaimType;
            ClaimDate = claimModel.ClaimDate;
            Amount = claimModel.Amount;
            ClaimReason = claimType == null || claimType.ESSReason ? claimModel.ClaimReason : "";
            ReasonsOrComments = claimModel.ReasonsOrComments;
            // Assigns the same list object that claimModel holds, so later changes to either list
            // show in both.
            AttachmentList = claimModel.AttachmentList;
            // ClinicType and Illness are gated and also null-guarded, so a null value becomes an
            // empty string. The other gated fields pass a null through when their flag allows the
            // copy.
            ClinicType = claimType == null || claimType.ESSClinicType ? (claimModel.ClinicType != null ? claimModel.ClinicType : "") : "";
            Illness = claimType == null || claimType.ESSIllness ? (claimModel.Illness != null ? claimModel.Illness : "") : "";
            // Mileage is kept only when the model marks the claim as mileage-based; otherwise it
            // is 0.
            Mileage = claimModel.IsMileage ? claimModel.Mileage : 0;
            IsDraft = isDraft;
            TravellingDate = claimModel.TravellingDate;
            FromLocation = claimType == null || claimType.ESSFromLocation ? claimModel.FromLocation : "";
            ToLocation = claimType == null || claimType.ESSToLocation ? claimModel.ToLocation : "";
            RequisitionId = claimType == null || claimType.ESSRequisitionID ? claimModel.RequisitionId : "";
            OTUnits = claimModel.OTUnits;
            OvertimeDate = claimModel.OvertimeDate;
            ToDate = claimModel.ToDate;
            FromDate = claimModel.FromDate;
            // Joins today's date with the model's time of day, so a span of 08:30 gives today at
            // 08:30. A span of 24 hours or more rolls into a later day.
            DepartureTime = DateTime.Now.Date + claimModel.DepartureTimeSpan;
            ReceiptDate = claimModel.ReceiptDate;
            ReceiptNumber = claimType == null || claimType.ESSReceiptNumber ? claimModel.ReceiptNumber : "";
            // The batch id comes from the caller, not from claimModel.
            EmployeeClaimBatchControlId = batchId;
            ReferenceNumber = claimModel.ReferenceNumber;
            PredefinedBenefitItem = claimModel.PredefinedBenefitItem;
            PredefinedBenefitItemUnit = claimModel.PredefinedBenefitItemUnit;
            Project = claimModel.Project;
            LocationFrom = claimModel.LocationFrom;
            LocationTo = claimModel.LocationTo;
            ApprovedDate = claimModel.ApprovedDate;
            PushBackDate = claimModel.PushBackDate;
            PushBackRemarks = claimModel.PushBackRemarks;
            DisburseType = claimModel.DisburseType;
            BudgetAmount = claimModel.BudgetAmount;
            TempAmount = claimModel.TempAmount;
        }

        /// <summary>
        /// Replaces any existing attachments with one entry per file, carrying its bytes and name.
        /// files must not be null, or foreach throws.
        /// </summary>
        private void AddAttachments(List<AttachmentFile> files)
        {
            AttachmentList = new List<AttachmentDto>();
            foreach (var item in files)
            {
                AttachmentList.Add(new AttachmentDto()
                {
                    Attachment = item.StreamBytes,
                    FileName = item.Name,
                });
            }
        }
    }
}
