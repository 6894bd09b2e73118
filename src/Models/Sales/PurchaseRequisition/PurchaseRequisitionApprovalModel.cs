/*
 * Pairs one approval status entry with the purchase requisition it concerns, read from
 * "purchaseRequisitionDetails".
 */
namespace DaltaLio.Models.Sales.PurchaseRequisition
{
    public class PurchaseRequisitionApprovalModel : Common.ApprovalStatusModel
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "purchaseRequisitionDetails")]
        public PurchaseRequisitionModel PRDetails { get; set; }
    }
}
