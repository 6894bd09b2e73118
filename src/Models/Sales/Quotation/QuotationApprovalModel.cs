/*
 * Pairs one approval status entry with the quotation it concerns, read from "quotationDetails".
 */
using DaltaLio.Helpers;

namespace DaltaLio.Models.Sales.Quotation
{
    public class QuotationApprovalModel : Common.ApprovalStatusModel
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "quotationDetails")]
        public QuotationModel OrderDetails { get; set; }
    }
}
