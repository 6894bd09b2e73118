/*
 * Carries a purchase requisition in the shape used for JSON, filled either by hand or from a
 * PurchaseRequisitionModel through the second constructor. Id, DocNum, RequestStatus and
 * StatusCode stay out of the JSON. StatusCode is worked out from RequestStatus on every read, so
 * it always follows the current string.
 */
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.Sales.PurchaseRequisition
{
    public class PurchaseRequisitionApplicationModel
    {
        [Newtonsoft.Json.JsonIgnore]
        public string Id { get; set; }
        public DateTime DocDate { get; set; }
        /// <summary>
        /// Serialized under the key "docDuteDate" exactly, so the JSON on the other side must use
        /// that key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "docDuteDate")]
        public DateTime DocDueDate { get; set; }
        
        public string Comments { get; set; }
        public List<PurchaseRequisitionItemModel> DocItems { get; set; }
        public bool IsDraft { get; set; }
        //Required for mobile presentation
        public decimal TotalAmount { get; set; }
        
        //Mobile Instance only
        [Newtonsoft.Json.JsonIgnore]
        public string DocNum { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string RequestStatus { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public Helpers.Enums.StatusEnum.ApprovalStatusEnum StatusCode => Helpers.Enums.StatusEnum.GetApprovalFromEnum(RequestStatus);

        public PurchaseRequisitionApplicationModel()
        {
        }
        public PurchaseRequisitionApplicationModel(PurchaseRequisitionModel purchaseRequisitionModel)
        {
            Id = purchaseRequisitionModel.Id;
            DocNum = purchaseRequisitionModel.BPReferenceNo;
            // A missing date on the source falls back to the current local time, so both dates are
            // always set after this constructor.
            DocDate = purchaseRequisitionModel.DocDate??DateTime.Now;
            DocDueDate = purchaseRequisitionModel.DocDueDate??DateTime.Now;
            RequestStatus = purchaseRequisitionModel.Status;
            Comments = purchaseRequisitionModel.Comments;
            // The source list object is reused rather than copied, so the IsEdit flag set below
            // also lands on the source model's items. A null list becomes an empty one, so
            // DocItems is never null here.
            DocItems = purchaseRequisitionModel.PRItems??new List<PurchaseRequisitionItemModel>();
            DocItems.ForEach(c => c.IsEdit = true);
        }
    }
}
