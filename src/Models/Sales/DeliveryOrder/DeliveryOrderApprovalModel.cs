/*
 * Approval record for a delivery order, holding the order under the JSON name
 * "deliveryOrderDetails".
 */
using DaltaLio.Models.Common;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.DeliveryOrder
{
    public class DeliveryOrderApprovalModel : ApprovalStatusModel
    {
        [JsonProperty("deliveryOrderDetails")]
        public DeliveryOrderModel OrderDetails { get; set; }
    }
}
