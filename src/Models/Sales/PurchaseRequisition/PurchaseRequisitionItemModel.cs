using DaltaLio.Models.Sales.SalesOrder;
using Newtonsoft.Json;
using static DaltaLio.Helpers.Constants.StringConstants;

namespace DaltaLio.Models.Sales.PurchaseRequisition
{
    /// <summary>
    /// A purchase requisition line, reusing the sales order line fields and adding a supplier and a
    /// total.
    /// </summary>
    public class PurchaseRequisitionItemModel : SalesOrderItemModel
    {
        public PurchaseRequisitionItemModel()
        {
        }

        /// <summary>
        /// Copies the fields of a sales order line into a requisition line. The quantity is copied
        /// as is, fraction included. A missing currency falls back to the
        /// default.
        /// </summary>
        public PurchaseRequisitionItemModel(SalesOrderItemModel itemModel)
        {
            Id = itemModel.Id;
            ItemCode = itemModel.ItemCode;
            Qty = itemModel.Qty;
            UnitPrice = itemModel.UnitPrice;
            Currency = itemModel.Currency ?? DEFAULT_CURRENCY;
            LineComment = itemModel.LineComment;
            DelDate = itemModel.DelDate;
            ItemName = itemModel.ItemName;
            // Only an empty UOM gets the default here. A null one is copied through as null, and
            // ItemUom covers that case when the value is read.
            SalesUnit = itemModel.UomValue == "" ? SALES_DEFAULT_UOM : itemModel.UomValue;
            CreatedAt = itemModel.CreatedAt;
            RequiredDate = itemModel.RequiredDate;
            ItemTotalPrice = itemModel.ItemTotalPrice;
        }

        public decimal TotalAmount { get; set; }
        public string Supplier {  get; set; }

        [JsonIgnore]
        public string ItemUom => SalesUnit ?? SALES_DEFAULT_UOM;
    }
}
