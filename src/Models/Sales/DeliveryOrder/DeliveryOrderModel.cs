/*
 * Delivery order data exchanged as JSON and bound to views. It extends the sales order model with
 * delivery items, a notifying delivery date and a date sent as "deliveryOrderDate", and it also
 * defines a small record linking a sales order to a delivery order.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static DaltaLio.Helpers.Constants.StringConstants;
using static DaltaLio.Helpers.Enums.StatusEnum;
using System.Linq;
using DaltaLio.Models.Filter;
using Xamarin.Forms;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;

namespace DaltaLio.Models.Sales.DeliveryOrder
{
    public class DeliveryOrderModel : SalesOrderModel
    {
        [JsonIgnore]
        private DateTime? _deliveryDate;
        [JsonIgnore]
        private DateTime? _itemDate;
        public DeliveryOrderModel()
        {

        }

        public DeliveryOrderModel(DeliveryOrderModel deliveryOrderModel) : base(deliveryOrderModel)
        {
            // Shares the source's item list rather than copying it, so changes to the list through
            // either model appear in both.
            DocItems = deliveryOrderModel.DocItems;
        }

        /// <summary>
        /// Used when a delivery order starts from a sales order; DocItems is not filled here.
        /// </summary>
        public DeliveryOrderModel(SalesOrderModel deliveryOrderModel) : base(deliveryOrderModel)
        {
        }

        public int ItemCount { get; set; }
        public string BPReferenceNo { get; set; }
        public List<DeliveryOrderItemModel> DocItems { get; set; }

        public DateTime? DeliveryDate
        {
            get => _deliveryDate;
            set
            {
                _deliveryDate = value;
                OnPropertyChanged(nameof(DeliveryDate));
            }
        }

        [JsonProperty("deliveryOrderDate")]
        public DateTime? ItemDate
        {
            get => _itemDate;
            set
            {
                _itemDate = value;
                OnPropertyChanged(nameof(ItemDate));
            }
        }
        public ApprovalStatusEnum OrderStatus => GetApprovalFromEnum(Status);

        /// <summary>
        /// The label comes from the first matching substring of ReferenceNo. "REF" is tested before
        /// "DO", so a number containing both gives "Ref No.".
        /// </summary>
        [JsonIgnore]
        public string DocTypeNo
        {
            get
            {
                if (ReferenceNo.Contains("REF"))
                {
                    return "Ref No.";
                }
                else if (ReferenceNo.Contains("DO"))
                {
                    return "DO No.";
                }
                else
                {
                    return "Draft No.";
                }
            }
        }
    }

    /// <summary>
    /// A delivery order reference kept against a sales order. Both text fields start empty rather
    /// than null.
    /// </summary>
    public class SalesOrderDOModel
    {
        public DateTime DeliveryDate { get; set; }
        public string DOId { get; set; } = string.Empty;
        public string DONo { get; set; } = string.Empty;
    }
}
