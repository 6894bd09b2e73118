/*
 * Represents one approval step of a document; it is bound to the UI and read from JSON.
 * UpdatedDate and Remarks keep an assigned value only when Status maps to approved or rejected, so
 * Status must be assigned before them; otherwise the date becomes null and the remark becomes
 * "--". The display properties derive a description, a color and a progress dot color from Status.
 * ApproverName switches between the employee's name and the verifier group text.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DaltaLio.Models.Common
{
    public class ApprovalStatusModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private DateTime? _updatedDate;
        [JsonIgnore]
        private string _remarks;
        public string Id { get; set; }
        public int AppId { get; set; }
        public int DocId { get; set; }
        public string Module { get; set; }
        public int ApproverId { get; set; }
        public int OwnerId { get; set; }
        public int CurrStep { get; set; }
        public string Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsVerifier { get; set; }
        public string VerifierGroupName { get; set; }
        public string VerifierGroupCode { get; set; }
        public string VerifierDisplayName { get; set; }
        public DateTime? UpdatedDate
        {
            get => _updatedDate;
            set
            {
                // The status is read at the moment of assignment, so setting Status later does not
                // bring back a date that was dropped here.
                StatusEnum.ApprovalStatusEnum locStatusApproval = StatusEnum.GetApprovalFromEnum(Status);
                _updatedDate = locStatusApproval == StatusEnum.ApprovalStatusEnum.APPROVED ||
                               locStatusApproval == StatusEnum.ApprovalStatusEnum.REJECTED
                    ? value
                    : null;

                OnPropertyChanged(nameof(UpdatedDate));
            }
        }
        public DateTime ItemDate { get; set; }
        public string Remarks
        {
            get => _remarks;
            set
            {
                // Example: under any status other than approved or rejected, assigning a remark
                // stores "--" instead, so steps still in progress show a placeholder.
                StatusEnum.ApprovalStatusEnum locStatusApproval = StatusEnum.GetApprovalFromEnum(Status);
                _remarks = locStatusApproval == StatusEnum.ApprovalStatusEnum.APPROVED ||
                           locStatusApproval == StatusEnum.ApprovalStatusEnum.REJECTED
                    ? value
                    : "--";

                OnPropertyChanged(nameof(Remarks));
            }
        }
        public bool Sent { get; set; }
        public string EntryType { get; set; }

        public EmployeeDetailsModel EmployeeDetails { get; set; }
        public ApprovalApplication ApprovalApplicationDetails { get; set; }

        /// <summary>
        /// Excluded from JSON, so only code ever sets it.
        /// </summary>
        [JsonIgnore]
        public bool IsLast { get; set; }

        public string ApprovalStatusDescription => StatusEnum.GetApprovalStatusDescription(Status);
        public Color ApprovalStatusColor => StatusEnum.GetStatusColor(Status);

        /// <summary>
        /// Light gray unless Status equals the approved or rejected code, in which case a fixed hex
        /// color. This compares raw status codes, while the setters above compare the parsed enum.
        /// </summary>
        public Color ProgressEclipseColor
        {
            get
            {
                if (Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.APPROVED) &&
                    Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED))
                    return Color.LightGray;
                
                return Color.FromHex("38CAE9");
            }
        }
        /// <summary>
        /// Non-verifier steps read EmployeeDetails.Name, so EmployeeDetails must be set for them.
        /// Verifier steps show the group name and the display name on two lines.
        /// </summary>
        public string ApproverName 
        { 
            get
            {
                if (!IsVerifier)
                {
                    return EmployeeDetails.Name;
                }

                return $"{this.VerifierGroupName}{System.Environment.NewLine}{VerifierDisplayName}";
            }
        }
    }
    
    public class ApprovalApplication
    {
        public int Id { get; set; }
        public int DocId { get; set; }
        public string EmployeeId { get; set; }
        public string Module { get; set; }
        public DateTime CreatedDate { get; set; }
        public string EntryType { get; set; }
    }
}
