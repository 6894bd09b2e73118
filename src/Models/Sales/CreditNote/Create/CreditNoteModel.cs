/*
 * Credit note data exchanged as JSON and bound to views. It extends the sales order model with its
 * own item list, a notifying delivery date, and a credit note date sent as "creditNoteDate".
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Filter;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static DaltaLio.Helpers.Constants.StringConstants;
using static DaltaLio.Helpers.Enums.StatusEnum;
using System.Linq;
using Xamarin.Forms;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.Invoice;

namespace DaltaLio.Models.Sales.CreditNote.Create
{
    public class CreditNoteModel : SalesOrderModel
    {
        [JsonIgnore]
        private DateTime? _deliveryDate;
        [JsonIgnore]
        private DateTime? _itemDate;
        public CreditNoteModel()
        {

        }

        public CreditNoteModel(CreditNoteModel creditNoteModel) : base(creditNoteModel)
        {
            // Assigns the same list reference, so lines added to or removed from either model show
            // in both.
            DocItems = creditNoteModel.DocItems;
        }

        /// <summary>
        /// Fills only what the sales order base constructor copies, and DocItems is not set here.
        /// </summary>
        public CreditNoteModel(InvoiceModel orderModel) : base(orderModel)
        {
        }

        public int ItemCount { get; set; }
        public string BPReferenceNo { get; set; }
        public List<CreditNoteItemModel> DocItems { get; set; }

        public DateTime? DeliveryDate
        {
            get => _deliveryDate;
            set
            {
                _deliveryDate = value;
                OnPropertyChanged(nameof(DeliveryDate));
            }
        }

        [JsonProperty("creditNoteDate")]
        public DateTime? ItemDate
        {
            get => _itemDate;
            set
            {
                _itemDate = value;
                OnPropertyChanged(nameof(ItemDate));
            }
        }
        /// <summary>
        /// Converts the raw Status text to an approval enum on every read.
        /// </summary>
        public ApprovalStatusEnum OrderStatus => GetApprovalFromEnum(Status);

        /// <summary>
        /// Picks a label by substring of ReferenceNo, checked in order. "REF" is tested before
        /// "DO", so "REF-DO1" gives "Ref No.", and a value with neither gives "Draft No.".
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
}
