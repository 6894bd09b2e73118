/*
 * A purchase requisition header read from and sent as JSON, with its item lines, approver and
 * cancellation lists, and the requester. It answers whether the current user still has to approve,
 * and it builds approver rows for display.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.SalesOrder;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;
using static DaltaLio.Helpers.Enums.StatusEnum;

namespace DaltaLio.Models.Sales.PurchaseRequisition
{
    public class PurchaseRequisitionModel
    {
        /// <summary>
        /// These are public fields rather than properties. The cancellation list has no attribute,
        /// so it keeps its field name in JSON.
        /// </summary>
        [JsonProperty("ApprovalStatusList")]
        public List<ApprovalStatusModel> ApprovalStatusList;
        public List<ApprovalStatusModel> CancellationStatusList;
        public PurchaseRequisitionModel() 
        {
            
        }

        /// <summary>
        /// Builds a header from a submission: ReferenceNo becomes BPReferenceNo, PurchaseDate
        /// becomes DocDate, and Status is kept. Every other member stays at its default, including
        /// both status lists.
        /// </summary>
        public PurchaseRequisitionModel(PurchaseRequisitionSubmissionModel submissionModel)
        {
            BPReferenceNo = submissionModel.ReferenceNo;
            DocDate = submissionModel.PurchaseDate;
            Status = submissionModel.Status;
        }

        public string Id { get; set; }

        [JsonProperty("docNum")]
        public string DocumentNo { get; set; }

        public string CompanyDB { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CardCode { get; set; }
        public System.DateTime CreatedAt { get; set; }
        public System.DateTime? DocDate { get; set; }

        /// <summary>
        /// Read and written under the name "docDuteDate", spelled exactly as written here.
        /// </summary>
        [JsonProperty("docDuteDate")]
        public System.DateTime? DocDueDate { get; set; }

        public System.DateTime DelDate { get; set; }
        public string NumAtCard { get; set; }
        public string Currency { get; set; }
        public string ShipToCode { get; set; }
        public string PayToCode { get; set; }
        public string Contact { get; set; }
        public string Comments { get; set; }
        public string Status { get; set; }
        public int ItemCount { get; set; }
        public decimal TotalAmount { get; set; }

        [JsonProperty("referenceNo")]
        public string BPReferenceNo { get; set; }

        [JsonProperty("docItems")]
        public List<PurchaseRequisitionItemModel> PRItems { get; set; }
        public System.DateTime? ApprovedDate { get; set; }
        public string ApprovedBy { get; set; }
        public string ApprovalRemarks { get; set; }
        public EmployeeDetailsModel RequesterDetails { get; set; }

        public ApprovalStatusEnum StatusCode => StatusEnum.GetApprovalFromEnum(Status);
        /// <summary>
        /// The approval form shows once an approver name is recorded; both null and empty count as
        /// none.
        /// </summary>
        public bool IsDisplayApprovalForm => ApprovedBy != null && ApprovedBy != "";
        public bool IsDisplaySubmitForm => StatusCode == ApprovalStatusEnum.DRAFT;

        /// <summary>
        /// Returns false when the approver list is missing or empty, or when the user has no entry.
        /// If the user appears more than once, only the first entry counts, and its status must
        /// equal the pending status code.
        /// </summary>
        public bool IsForCurrentUserApproval(string currentLoggedInPersonalId)
        {
            if (ApprovalStatusList == null || !ApprovalStatusList.Any())
            {
                return false;
            }

            var currentIdApprover = ApprovalStatusList.FirstOrDefault(x => x.EmployeeDetails.PersonalId == currentLoggedInPersonalId);
            if (currentIdApprover == null)
            {
                return false;
            }

            return currentIdApprover.Status == StatusEnum.GetApprovalStatusCode(ApprovalStatusEnum.PENDING);
        }

        /// <summary>
        /// Replaces missing lists with empty ones on the model itself, then adds one row per
        /// approver and one per cancellation approver, in list order. When both lists are empty,
        /// nothing is added and the position stays 0.
        /// </summary>
        public ApprovalDetailsModel GetApprovalDetails(bool isApprovalDisplay)
        {

            ApprovalDetailsModel approvalDetails = new ApprovalDetailsModel();
            approvalDetails.ApproverPosition = 0;

            if (ApprovalStatusList == null)
            {
                ApprovalStatusList = new List<ApprovalStatusModel>();
            }

            if (CancellationStatusList == null)
            {
                CancellationStatusList = new List<ApprovalStatusModel>();
            }

            foreach (var item in ApprovalStatusList)
            {
                approvalDetails.Approvers.Add(new ApproverDetailsItem
                {
                    Status = StatusEnum.GetApprovalStatusDescription(item.Status),
                    Level = item.CurrStep + "" ?? "",
                    Name = item.EmployeeDetails.Name
                });
            }

            foreach (var item in CancellationStatusList)
            {
                // Cancellation rows turn status codes into text through the leave status parser,
                // while the approval rows above use the approval status description.
                approvalDetails.CancelApprovers.Add(new ApproverDetailsItem
                {
                    Status = LeaveHelper.ParseLeaveStatus(item.Status),
                    Level = item.CurrStep + "" ?? "",
                    Name = item.EmployeeDetails.Name
                });
            }

            return approvalDetails;
        }
    }
}
