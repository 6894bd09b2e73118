/*
 * A delivery order being drafted, started empty, from a delivery order or from a sales order,
 * together with the item line that carries sales order quantities into the delivery.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Sales.SalesOrder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DaltaLio.Models.Sales.DeliveryOrder.Create
{
    public class DeliveryOrderApplicationModel : DeliveryOrderModel
    {
        public DeliveryOrderApplicationModel() 
        {
            InitFields();
            DocItems = new List<DeliveryOrderItemModel>();
        }

        public DeliveryOrderApplicationModel(DeliveryOrderModel deliveryOrder)
            : base(deliveryOrder)
        {
            InitFields();
        }

        public DeliveryOrderApplicationModel(SalesOrderModel deliveryOrder)
            : base(deliveryOrder)
        {
            InitFields();
        }

        private void InitFields()
        {
            PostingDate = System.DateTime.Now;
            DocDate = System.DateTime.Now;
            // Delivery and due dates are set one month ahead. AddMonths clamps to the last valid
            // day, so the 31st moves to the 30th when the next month has 30 days.
            DeliveryDate = System.DateTime.Now.AddMonths(1);
            DocDueDate = System.DateTime.Now.AddMonths(1);
        }

        public string ShipToCode { get; set; }
        public string PayToCode { get; set; }
    }
    public class DeliveryOrderItemModel : SalesOrderItemModel
    {
        public int SODeliveredQty { get; set; }
        public int SOQty { get; set; }
        public int SOOpenQty { get; set; }
        public DeliveryOrderItemModel() { }

        public DeliveryOrderItemModel(SalesOrderItemModel itemModel)
            : base(itemModel)
        {
            // These six values are assigned after the base constructor runs, so they always come
            // from the source line, whatever the base copy did.
            SONo = itemModel.SONo;
            OpenQty = itemModel.OpenQty;
            DeliveryQty = itemModel.DeliveryQty;
            Price = itemModel.Price;
            UnitPrice = itemModel.UnitPrice;
            IsEdit = itemModel.IsEdit;
        }
    }
}
