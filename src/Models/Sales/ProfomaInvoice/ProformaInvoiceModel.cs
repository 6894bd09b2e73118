/*
 * A proforma invoice that extends the invoice model with payment state. It adds a selection flag
 * and offset text kept out of JSON, received and open amounts, and a prepayment amount and
 * percent, and each notifies views when set.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using Newtonsoft.Json;
using System;
using static DaltaLio.Helpers.Constants.StringConstants;
using static DaltaLio.Helpers.Enums.StatusEnum;

namespace DaltaLio.Models.Sales.ProfomaInvoice
{
    public class ProformaInvoiceModel : InvoiceModel
    {
        [JsonIgnore]
        private bool _isSelected;
        [JsonIgnore]
        private decimal _receiveAmount;
        [JsonIgnore]
        private decimal _openAmount;

        [JsonIgnore]
        private DateTime? _proformaItemDate;
        /// <summary>
        /// Held as text starting at "0", and never serialized.
        /// </summary>
        [JsonIgnore]
        private string _tempOffsetAmount = "0";

        [JsonIgnore]
        private double _prepaymentamount;
        [JsonIgnore]
        private double _prepaymentpercent;

        /// <summary>
        /// Kept out of JSON, so the selection exists only on the local object.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// ReceiveAmount and OpenAmount have no JSON attribute, so they are serialized under their
        /// property names.
        /// </summary>
        public decimal ReceiveAmount
        {
            get => _receiveAmount;
            set
            {
                _receiveAmount = value;
                OnPropertyChanged(nameof(ReceiveAmount));
            }
        }

        public decimal OpenAmount
        {
            get => _openAmount;
            set
            {
                _openAmount = value;
                OnPropertyChanged(nameof(OpenAmount));
            }
        }

        /// <summary>
        /// Redeclares ItemDate with its own backing field and the JSON name "proformaInvoiceDate",
        /// separate from the invoice's "invoiceDate" property.
        /// </summary>
        [JsonProperty("proformaInvoiceDate")]
        public DateTime? ItemDate
        {
            get => _proformaItemDate;
            set
            {
                _proformaItemDate = value;
                OnPropertyChanged(nameof(ItemDate));
            }
        }

        [JsonIgnore]
        public string TempOffsetAmount
        {
            get => _tempOffsetAmount;
            set
            {
                _tempOffsetAmount = value;
                OnPropertyChanged(nameof(TempOffsetAmount));
            }
        }

        /// <summary>
        /// The prepayment values use double, while the other amounts in this class use decimal.
        /// </summary>
        [JsonProperty("prePaymentAmount")]
        public double PrePaymentAmount
        {
            get => _prepaymentamount;
            set
            {
                _prepaymentamount = value;
                OnPropertyChanged(nameof(PrePaymentAmount));
            }
        }

        [JsonProperty("prePaymentPercent")]
        public double PrePaymentPercent
        {
            get => _prepaymentpercent;
            set
            {
                _prepaymentpercent = value;
                OnPropertyChanged(nameof(PrePaymentPercent));
            }
        }
    }

    /// <summary>
    /// Approval record wrapping a proforma invoice under "proformaInvoiceDetails".
    /// </summary>
    public class ProformaInvoiceApprovalModel : ApprovalStatusModel
    {
        [JsonProperty("proformaInvoiceDetails")]
        public ProformaInvoiceModel OrderDetails { get; set; }
    }

}
