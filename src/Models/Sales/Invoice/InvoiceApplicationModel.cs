/*
 * Invoice models: the base invoice with its item list and "invoiceDate", a draft that can start
 * from an invoice, delivery order or sales order, an approval wrapper, and an item line that
 * extends delivery order lines.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.Models.Sales.SalesOrder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DaltaLio.Models.Sales.Invoice
{
    public class InvoiceApplicationModel : InvoiceModel
    {
        [JsonIgnore]
        private DateTime? _postingDate;
        public InvoiceApplicationModel()
        {
            InitFields();
            DocItems = new List<InvoiceItemModel>();
        }
        public InvoiceApplicationModel(InvoiceModel invoiceModel) : base(invoiceModel)
        {
            InitFields();
        }

        /// <summary>
        /// A delivery order reaches InvoiceModel's sales order constructor, so its delivery items
        /// are not carried over and DocItems starts as an empty list.
        /// </summary>
        public InvoiceApplicationModel(DeliveryOrderModel invoiceModel)
            : base(invoiceModel)
        {
            InitFields();
        }

        public InvoiceApplicationModel(SalesOrderModel invoiceModel)
            : base(invoiceModel)
        {
            InitFields();
        }



        public void InitFields()
        {

            // The PostingDate setter also writes DocDate, so DocDate is set twice here, both times
            // to the current time.
            PostingDate = System.DateTime.Now;
            DocDate = System.DateTime.Now;
            DocDueDate = System.DateTime.Now;
        }

        /// <summary>
        /// Setting PostingDate also copies the value into DocDate, so DocDate must be assigned
        /// afterwards if the two should differ.
        /// </summary>
        public DateTime? PostingDate
        {
            get => _postingDate; set
            {
                _postingDate = value;
                DocDate = value;
                OnPropertyChanged(nameof(PostingDate));
            }
        }

        public string ShipToCode { get; set; }
        public string PayToCode { get; set; }
    }


    public class InvoiceApprovalModel : ApprovalStatusModel
    {
        [JsonProperty("invoiceDetails")]
        public InvoiceModel OrderDetails { get; set; }
    }

    public class InvoiceItemModel : DeliveryOrderItemModel
    {
        /// <summary>
        /// True when the line links to a sales order or a delivery order. It is not sent in JSON.
        /// </summary>
        [JsonIgnore]
        public bool HasSODO => HasSO || HasDO;
        public InvoiceItemModel()
        {

        }
        public InvoiceItemModel(SalesOrderItemModel itemModel) : base(itemModel)
        {

        }
    }

    public class InvoiceModel : SalesOrderModel
    {
        [JsonIgnore]
        private DateTime? _itemDate;
        public List<InvoiceItemModel> DocItems { get; set; }
        public InvoiceModel()
        {

        }
        public InvoiceModel(InvoiceModel invoiceModel) : base(invoiceModel)
        {
            // Makes a new list holding the same line objects. Adding or removing lines leaves the
            // source list alone, but editing a line changes it in both.
            DocItems = new List<InvoiceItemModel>(invoiceModel.DocItems);
        }

        public InvoiceModel(SalesOrderModel invoiceModel) : base(invoiceModel)
        {
            DocItems = new List<InvoiceItemModel>();
        }

        [JsonProperty("invoiceDate")]
        public DateTime? ItemDate
        {
            get => _itemDate;
            set
            {
                _itemDate = value;
                OnPropertyChanged(nameof(ItemDate));
            }
        }
    }
}
