/*
 * A credit note being drafted. It starts empty, from an existing credit note, or from an invoice,
 * and its posting, document and due dates are reset to now after the base copy.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DaltaLio.Models.Sales.CreditNote.Create
{
    public class CreditNoteApplicationModel : CreditNoteModel
    {
        public CreditNoteApplicationModel() 
        {
            InitFields();
            DocItems = new List<CreditNoteItemModel>();
        }

        public CreditNoteApplicationModel(CreditNoteModel order)
            : base(order)
        {
            InitFields();
        }

        public CreditNoteApplicationModel(InvoiceModel order)
            : base(order)
        {
            InitFields();
        }

        /// <summary>
        /// Runs after the base constructor, so any dates copied from the source are replaced with
        /// the current time.
        /// </summary>
        private void InitFields()
        {
            PostingDate = System.DateTime.Now;
            DocDate = System.DateTime.Now;
            DocDueDate = System.DateTime.Now;
        }

        public string ShipToCode { get; set; }
        public string PayToCode { get; set; }
    }
    public class CreditNoteItemModel : InvoiceItemModel
    {
        /// <summary>
        /// True when the line links to a sales order, a delivery order or an invoice.
        /// </summary>
        public bool HasSODOINV => HasSO || HasDO || HasInvNo;
        public CreditNoteItemModel()
        {

        }
        public CreditNoteItemModel(SalesOrderItemModel itemModel) : base(itemModel)
        {

        }
    }
}
